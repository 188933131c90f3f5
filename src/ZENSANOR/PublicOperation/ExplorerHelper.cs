/*
 * Starts external processes: a given program with its arguments, or Windows Explorer to show a
 * folder, open a URL or select a file. Each method starts the process and returns without waiting
 * for it.
 */
using System.Diagnostics;

namespace ZENSANOR.PublicOperation
{
    public class ExplorerHelper
    {
        public static void OpenProgram(string exePath, string arg)
        {
            Process myprocess = new Process();
            myprocess.StartInfo.FileName = exePath;
            myprocess.StartInfo.Arguments = arg;
            myprocess.Start();
        }

        public static void OpenFolder(string FolderPath)
        {
            Process myprocess = new Process();
            myprocess.StartInfo.FileName = "explorer.exe";
            // The path is wrapped in double quotes so that Explorer takes a path containing spaces
            // as one argument.
            myprocess.StartInfo.Arguments = " \"" + FolderPath + "\"";
            myprocess.Start();
        }

        public static void OpenWebSite(string url)
        {
            Process myprocess = new Process();
            myprocess.StartInfo.FileName = "explorer.exe";
            myprocess.StartInfo.Arguments = " \"" + url + "\"";
            myprocess.Start();
        }

        public static void OpenFolderAndSelectFile(string FilePath)
        {
            Process myprocess = new Process();
            myprocess.StartInfo.FileName = "explorer.exe";
            // /n opens a new Explorer window, and /select highlights the file inside its
            // containing folder.
            myprocess.StartInfo.Arguments = " /n,/select,\"" + FilePath + "\"";
            myprocess.Start();
        }
    }
}
