/*
 * Dialog that lists the given process names; its buttons close it with Yes, Retry or Cancel. The
 * constructor fills the list, then passes the title, label and button texts through
 * Program.ToLocalString.
 */
using System.Windows.Forms;

namespace OfflineUpdater
{
    /// <summary>
    /// 提示需要结束的正在运行的程序
    /// </summary>
    public partial class RunningTipForm : Form
    {
        public RunningTipForm(string[] processNames)
        {
            InitializeComponent();
            listBox_Process.Items.AddRange(processNames);

            //根据语言配置界面
            Text = Program.ToLocalString(Text);
            label_Tip.Text = Program.ToLocalString(label_Tip.Text);
            button_Kill.Text = Program.ToLocalString(button_Kill.Text);
            button_Retry.Text = Program.ToLocalString(button_Retry.Text);
            button_Cancel.Text = Program.ToLocalString(button_Cancel.Text);
        }
    }
}
