/*
 * Lets the user pick a folder through an ordinary file-open dialog that skips existence and name
 * checks, so a placeholder file name can be confirmed while a folder is open; on OK, the directory
 * part of the returned path is stored back into DirectoryPath.
 */
using System.IO;
using System.Windows.Forms;

namespace OfflineUpdater
{
    /// <summary>
    /// 选择文件夹对话框：打开文件夹（或输入其路径）后确定，取该文件夹
    /// </summary>
    public class DotsFolderBrowserDialog
    {
        /// <summary>
        /// 打开时所在的文件夹，确定后为选中的文件夹
        /// </summary>
        public string DirectoryPath { get; set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.CheckFileExists = false;
                ofd.ValidateNames = false;
                ofd.InitialDirectory = DirectoryPath;
                ofd.FileName = Program.ToLocalString("选择文件夹");
                DialogResult result = ofd.ShowDialog(owner);
                if (result == DialogResult.OK)
                    DirectoryPath = Path.GetDirectoryName(ofd.FileName);
                return result;
            }
        }
    }
}
