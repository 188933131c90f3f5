/*
 * Reads an update package appended to the end of its own executable, finds the install folder from
 * the registry, and writes the package's directories and files into that folder. The constructor
 * runs Init, which reads a 16-byte trailer, deserializes the package description, chooses the
 * install path and the item list (32-bit, 64-bit or both) and localizes the form. The update
 * button asks the user to end configured running processes, then starts a background thread. On
 * that thread UpdateHandlerInvoker runs UpdateHandler once per chosen target. UpdateHandler cuts
 * each file's bytes out of the executable, optionally decrypts and decompresses them, checks MD5,
 * replaces the target and then restores stored attributes and times. The fields root, root64,
 * _UpdateItems and tempFolderPath are shared between the UI handlers and the worker, and the
 * worker reaches controls only through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.Security.Cryptography;
using ZENSANOR.PublicOperation;
using ZENSANOR.PublicOperation.SerializeHelper;
using ZENSANOR.PublicOperation.SecurityHelper;

namespace OfflineUpdater
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Package description deserialized by Init; every later step reads its flags and item
        /// lists.
        /// </summary>
        public UpdatePackage UpdatePackageInfo { get; set; }
        /// <summary>
        /// Item list for the currently selected target. Init, the bit radio handler and
        /// UpdateHandlerInvoker switch it between the 32-bit list, the 64-bit list and null, which
        /// is used while both targets are selected.
        /// </summary>
        public List<UpdateItem> UpdateItems { 
            get
            {
                return _UpdateItems;
            }
        }
        private List<UpdateItem> _UpdateItems;

        /// <summary>
        /// Init returns right after resolving the path when this is true, leaving the title, remark
        /// and captions untranslated. Init first runs in the constructor, before any caller can set
        /// this field, so it only affects later Init calls.
        /// </summary>
        public bool IsDebug=false;
        /// <summary>
        /// Install path from the "(x64)" registry entry. It is filled only for merge packages on a
        /// 64-bit OS and stays empty when the value is missing.
        /// </summary>
        private string root64="";
        /// <summary>
        /// Install path from the 32-bit or single-target registry entry, or empty when no entry is
        /// found.
        /// </summary>
        private string root="";

        /// <summary>
        /// Byte length of the serialized package description, taken from the first 8 bytes of the
        /// trailer.
        /// </summary>
        long UpdatePackageLength = 0;//更新包大小
        /// <summary>
        /// Second Int64 of the trailer. Each item's bytes are instead located by its own
        /// StartPosition.
        /// </summary>
        long AttachStartPosition = 0;

        /// <summary>
        /// Scratch folder that each UpdateHandler run creates inside the install folder. The
        /// finally block in UpdateHandlerInvoker deletes whichever folder was set last.
        /// </summary>
        string tempFolderPath = "";

        /// <summary>
        /// Any exception from Init, such as a short trailer or a failed deserialization, shows the
        /// localized broken-package message and ends the process with exit code 0.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            richTextBox_Remark.BackColor = Color.White;//white
            //读取附加在程序末尾的更新包信息
            try
            {
                Init();
            }
            catch
            {
                MessageBox.Show(Program.ToLocalString("更新包已损坏！"));
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// The executable ends with the serialized package followed by a 16-byte trailer holding
        /// two Int64 values. Init reads the trailer first because the package length it contains
        /// decides where the package starts.
        /// </summary>
        private void Init()
        {
            FileStream fs = new FileStream(Application.ExecutablePath, FileMode.Open, FileAccess.Read);
            fs.Seek(-16, SeekOrigin.End);
            byte[] bs = new byte[16];
            //读取更新文件信息
            fs.Read(bs, 0, bs.Length);
            UpdatePackageLength = BitConverter.ToInt64(bs, 0);
            AttachStartPosition = BitConverter.ToInt64(bs, 8);

            // For example, a 10,000-byte executable with UpdatePackageLength 600 seeks to 10,000 −
            // 616 = 9,384 and reads bytes 9,384 to 9,983, which end right before the trailer.
            fs.Seek(-(UpdatePackageLength + 16), SeekOrigin.End);

            byte[] packageBytes = new byte[UpdatePackageLength];
            fs.Read(packageBytes, 0, packageBytes.Length);
            //关闭文件流
            fs.Close();
            UpdatePackageInfo = BinarySerializeHelper.BinaryDeserialize<UpdatePackage>(packageBytes);
            // The 32-bit list is the default. The merge-package branch below may replace it.
            _UpdateItems = UpdatePackageInfo.UpdateItems;


          
            // keyName is the WOW6432Node view, read on a 64-bit OS. keyName2 is the plain path,
            // read on a 32-bit OS. A non-blank CustomRegPath replaces the fixed part of both
            // names.
            string keyName = @"SOFTWARE\WOW6432Node\cydetec\dorriria";
            string keyName2 = @"SOFTWARE\cydetec\dorriria";

            if (!string.IsNullOrWhiteSpace(UpdatePackageInfo.CustomRegPath))
            {
                keyName= @"SOFTWARE\WOW6432Node\" + UpdatePackageInfo.CustomRegPath;
                keyName2 = @"SOFTWARE\" + UpdatePackageInfo.CustomRegPath;
            }

            // Single-target package: an "(x64)" suffix on the key marks a 64-bit install. Only one
            // key is read, and the path may stay empty, in which case the user must pick it.
            if (!UpdatePackageInfo.IsMergePackage)
            {
                if (UpdatePackageInfo.Is64Bit)
                {
                    keyName2 += "(x64)";
                    keyName += "(x64)";
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    if (RegistryHelper.IsRegistryExist(Registry.LocalMachine, keyName, "Path"))
                        root = RegistryHelper.GetRegistryData(Registry.LocalMachine, keyName, "Path");
                }
                else
                {
                    if (RegistryHelper.IsRegistryExist(Registry.LocalMachine, keyName2, "Path"))
                        root = RegistryHelper.GetRegistryData(Registry.LocalMachine, keyName2, "Path");
                }
                textBox_Path.Text = root;
                
            }
            else
            {
                //32/64位
                if (Environment.Is64BitOperatingSystem)
                {
                    // Merge package on a 64-bit OS: both the 32-bit key and its "(x64)" variant
                    // are looked up.
                    if (RegistryHelper.IsRegistryExist(Registry.LocalMachine, keyName, "Path"))
                        root = RegistryHelper.GetRegistryData(Registry.LocalMachine, keyName, "Path");
                    if (RegistryHelper.IsRegistryExist(Registry.LocalMachine, keyName  + "(x64)", "Path"))
                        root64 = RegistryHelper.GetRegistryData(Registry.LocalMachine, keyName + "(x64)", "Path");

                    // Both installs were found, so the both-targets radio is checked. Its shared
                    // CheckedChanged handler replaces the path with the localized all-update
                    // marker and clears _UpdateItems. The panel becomes visible so the user can
                    // switch to a single target.
                    if (!string.IsNullOrWhiteSpace(root) && !string.IsNullOrWhiteSpace(root64))
                    {
                        radioButton_BothUpdate.Checked = true;
                        //这个时候的UpdateItems是32位，并且是不可用的
                        //因此要选择后才让用户选择
                        //修改界面，并使按钮可用 
                        panel_Bit.Visible = true;
              
                    }
                    else if (!string.IsNullOrWhiteSpace(root))
                    {
                        // Only one install was found: the path and the item list point at that
                        // install, and the panel stays hidden.
                        textBox_Path.Text = root;
                        _UpdateItems = UpdatePackageInfo.UpdateItems;
                    }
                    else if (!string.IsNullOrWhiteSpace(root64))
                    {
                        textBox_Path.Text = root64;
                        _UpdateItems = UpdatePackageInfo.UpdateItems64;
                    }
                    else
                    {
                        // Neither key was found: the 32-bit list is kept and the user must pick a
                        // folder.
                        textBox_Path.Text = "";//让用户入选择路径
                        _UpdateItems = UpdatePackageInfo.UpdateItems;
                    }
                }
                else
                {
                    // On a 32-bit OS a merge package reads only the plain key, and _UpdateItems
                    // keeps the 32-bit list assigned above.
                    if (RegistryHelper.IsRegistryExist(Registry.LocalMachine, keyName2, "Path"))
                        root = RegistryHelper.GetRegistryData(Registry.LocalMachine, keyName2, "Path");
                    textBox_Path.Text = root;
                }
            }
            if (IsDebug) return;

            //标题
            Text = UpdatePackageInfo.UpdaterFormName;
            //更新备注
            richTextBox_Remark.Text = UpdatePackageInfo.UpdateRemark;

            //根据语言配置界面
            Text = Program.ToLocalString(Text,true);
            // Captions are translated by exact match. The title above instead uses partial mode,
            // which replaces the longest dictionary key found inside the package-supplied text.
            label_AppRoot.Text = Program.ToLocalString(label_AppRoot.Text);
            label_Remark.Text = Program.ToLocalString(label_Remark.Text);
            radioButton_Update32.Text = Program.ToLocalString(radioButton_Update32.Text);
            radioButton_Update64.Text = Program.ToLocalString(radioButton_Update64.Text);
            radioButton_BothUpdate.Text = Program.ToLocalString(radioButton_BothUpdate.Text);
            button_ChangePath.Text = Program.ToLocalString(button_ChangePath.Text);
            button_Exit.Text = Program.ToLocalString(button_Exit.Text);
            button_Update.Text = Program.ToLocalString(button_Update.Text);

            
        }

        /// <summary>
        /// Returns true when no process ending is configured or none of the comma-separated names
        /// is running. Otherwise it shows the running-process dialog and lets the user's answer
        /// decide. Any exception is shown in a message box and makes the method return false.
        /// </summary>
        private bool Kill()
        {
             try
             {
                 if (UpdatePackageInfo.KillProcess)
                 {
                     string[] processNames = UpdatePackageInfo.KillProcessName.Split(',');
                     // The loop rescans only after Retry. Every other path leaves it after one
                     // pass.
                     while (true)
                     {
                         List<Process> processList = new List<Process>();
                         foreach (var processName in processNames)
                         {
                             var processes = Process.GetProcessesByName(processName);
                             if (processes != null && processes.Count() > 0)
                                 processList.AddRange(processes);
                         }

                         if (processList.Count > 0)
                         {
                             var tipForm = new RunningTipForm(processList.Select(s => s.ProcessName).ToArray());
                             var result=tipForm.ShowDialog();


                             if (result == DialogResult.Yes)
                             {
                                 // Yes: each matched process is killed once, and the loop then
                                 // breaks without checking again.
                                 foreach (var item in processList)
                                 {
                                     item.Kill();
                                 }
                             }
                             else if (result == DialogResult.Retry)
                             {
                                 continue;
                             }
                             else
                             {
                                 // Any other dialog result cancels. The caller then exits the
                                 // application.
                                 return false;
                             }
                         }
                         break;
                     }

                 }
                 return true;
             }
             catch (Exception ex)
             {
                 MessageBox.Show(ex.Message);
                 return false;
             }
        }

        private void button_Update_Click(object sender, EventArgs e)
        {
            string filepath = textBox_Path.Text.Trim();
            // In both-targets mode the text box holds the localized marker rather than a folder,
            // so that value passes this check.
            if (!Directory.Exists(filepath)&&filepath != Program.ToLocalString("[全部更新]"))
            {
                MessageBox.Show(Program.ToLocalString("程序路径不存在"));
                return;
            }
            
            // A false result from Kill means the user cancelled or an error occurred, and the
            // whole application closes.
            if (!Kill()) { Application.Exit(); return; }
            Thread.Sleep(1000);

            //配置更新数目显示
            if (radioButton_BothUpdate.Checked)
            {
                // The bar is not reset between the two passes, so its maximum is the sum of both
                // lists. For example, 30 plus 25 items gives a Maximum of 55.
                progressBar_Main.Maximum = UpdatePackageInfo.UpdateItems.Count + UpdatePackageInfo.UpdateItems64.Count;
            }
            else
            {
                progressBar_Main.Maximum = UpdateItems.Count;
            }
          
            //锁定控件
            button_ChangePath.Enabled = button_Update.Enabled = button_Exit.Enabled = ControlBox = false;
            // The controls are never re-enabled, because the worker always ends with
            // Application.Exit.
            panel_Bit.Enabled = false;
            //开始进程
            Thread processThread = new Thread(UpdateHandlerInvoker) { IsBackground = true };
            // As a background thread, the worker does not keep the process alive when the
            // application exits.
            processThread.Start();
         
        }

        /// <summary>
        /// Runs on the worker thread. In both-targets mode it makes two passes, 32-bit then 64-bit.
        /// Before each pass it writes that pass's root into textBox_Path, because UpdateHandler
        /// reads the install folder from that text box.
        /// </summary>
        public void UpdateHandlerInvoker()
        {
            try
            {
                if ((bool)Invoke(new Func<bool>(() => radioButton_BothUpdate.Checked)))//全部更新用同一套对话框
                {
                    //这两个的更新的相对路径（颜色）是不同的，即使是同个程序
                    Invoke(new Action(() => textBox_Path.Text = root));
                    // The second pass runs only when the first returns true. UpdateHandler either
                    // returns true or throws.
                    _UpdateItems = UpdatePackageInfo.UpdateItems;
                     
                    if (UpdateHandler())
                    {
                        Invoke(new Action(() => textBox_Path.Text = root64));
                        _UpdateItems = UpdatePackageInfo.UpdateItems64;

                        if (UpdateHandler())
                        {
                            Invoke(new Action(() =>
                            {
                                MessageBox.Show("更新完成！");
                                Application.Exit();
                            }));
                        }
                  
                    }
               
                  
                }
                else if (UpdateHandler())
                {
                    Invoke(new Action(() =>
                    {
                        MessageBox.Show("更新完成！");
                        Application.Exit();
                    }));
                }
            }
            catch (Exception ex)
            {
                // The exception message and stack trace go to a file under the roaming
                // application-data folder. The file name is "errorlog-" followed by the local time
                // formatted yyyyMMddHHmmss. The path is then shown to the user.
                string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DotsOfflineUpdater");
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
                string logFileName = Path.Combine(filePath, "errorlog-" + DateTime.Now.ToString("yyyyMMddHHmmss"));

                System.IO.File.WriteAllText(logFileName, "ErrorMessage：" + ex.Message + "\r\nInfo：" + ex.StackTrace);
                MessageBox.Show("更新遇到错误：" + ex.Message+"\r\n详细日志已保存到：\r\n"+logFileName);
            }
            finally
            {
                // Removing the scratch folder is best-effort and its errors are ignored. The
                // application exits after both success and failure.
                try
                {
                    //删除临时文件夹
                    if (Directory.Exists(tempFolderPath))
                    {
                        Directory.Delete(tempFolderPath, true);
                    }
                }
                catch
                { 
                }

                Application.Exit();
            }
        }
        /// <summary>
        /// 执行更新操作
        /// </summary>
        public bool UpdateHandler()
        {
            #region 更新目录
            // The worker reads the folder through Invoke. The scratch folder is a GUID-named
            // subfolder of the install folder, so moving files out of it stays on the same volume.
            string appPath = (string)Invoke(new Func<string>(() => textBox_Path.Text));
            tempFolderPath = Extend.PathCombine(appPath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempFolderPath);

            // Directories are created before files so that every file's parent folder exists. Each
            // directory advances the progress bar.
            var directorys = UpdateItems.Where(s => !s.IsFile).ToList();
            var files = UpdateItems.Where(s => s.IsFile).ToList();

            foreach (var item in directorys)
            {
                // CombineInsideRoot throws IOException for any item path that resolves outside the
                // install folder, which aborts the whole run.
                string filePath = CombineInsideRoot(appPath, item.Path);
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
                Invoke(new Action(() =>
                {
                    progressBar_Main.Value++;
                }));
                //刷新消息
                Application.DoEvents();
            }
            #endregion


            #region 更新文件
            // The executable is opened once for reading and shared by every file item. Each item
            // seeks to its own StartPosition.
            using (FileStream fs_origen = new FileStream(Application.ExecutablePath, FileMode.Open, FileAccess.Read))
            foreach (var item in files)
            {
                // An item with SourceSize 0 is created empty, truncating any existing file, and no
                // bytes are read from the executable.
                string filePath = CombineInsideRoot(appPath, item.Path);

                //分割更新文件为 sourceSize
                if (item.SourceSize == 0)
                {
                    //空文件直接创建
                    File.Create(filePath).Close();
                }
                else
                {
                    string tempFile = Extend.PathCombine(tempFolderPath, Guid.NewGuid().ToString());


                    //将附加文件内容分割出来
                    using (FileStream tempfs = new FileStream(tempFile, FileMode.Create, FileAccess.Write))
                    {
                        // Bytes are copied in 1,024-byte chunks until at least CompressionSize
                        // bytes have been written. The last chunk can overshoot by up to 1,023
                        // bytes.
                        fs_origen.Seek(item.StartPosition, SeekOrigin.Begin);
                        int count = 0;
                        long totalCount = 0;
                        byte[] bs = new byte[1024];
                        while ((count = fs_origen.Read(bs, 0, bs.Length)) > 0)
                        {
                            tempfs.Write(bs, 0, count);

                            totalCount += count;
                            if (totalCount >= item.CompressionSize)
                            {
                                break;
                            }
                        }

                        // The overshoot is trimmed here. For example, CompressionSize 2,500 takes
                        // three reads totalling 3,072 bytes and is cut back to 2,500.
                        tempfs.SetLength(item.CompressionSize);

                        tempfs.Flush();
                        tempfs.Close();
                    }

                    //解密
                    if (UpdatePackageInfo.IsFileEncryption)
                    {
                        // The scratch file is decrypted in place. This must happen before
                        // decompression, which reads the same file next.
                        FileEncrypt.DecryptFile(tempFile, ("YOUR_FILE_KEY"));
                    }

                    //解压
                    if (UpdatePackageInfo.IsFileCompression)
                    {
                        // The file is decompressed into a ".tmp" sibling. The compressed file is
                        // deleted and tempFile is repointed, so the MD5 check and the move see the
                        // final content.
                        string sourceFile = tempFile + ".tmp";
                        
                        CompressionHelper.GZipDecompressFile(tempFile, sourceFile);
                        File.Delete(tempFile);
                        tempFile = sourceFile;
                    }

                    //验证MD5
                    if (!string.IsNullOrWhiteSpace(item.MD5))
                    {
                        // The MD5 is compared case-insensitively against the final bytes. Items
                        // with a blank MD5 skip the check. A mismatch throws, which also cancels
                        // the 64-bit pass in both-targets mode.
                        string md5 = MD5Helper.GetFileMD5(tempFile).ToLower();
                        if (md5 != item.MD5.ToLower())
                            throw new Exception(Program.ToLocalString("MD5校验失败"));
                    }

                    //覆盖文件
                    if (File.Exists(filePath))
                    {
                        // The existing file's attributes are reset to Normal so that a read-only
                        // file can be deleted. File.Move needs the destination to be absent.
                        FileInfo fi = new FileInfo(filePath);
                        fi.Attributes = FileAttributes.Normal;
                        File.Delete(filePath);
                    }
                    File.Move(tempFile, filePath);

                    Invoke(new Action(() =>
                    {
                        progressBar_Main.Value++;
                    }));

                    //刷新消息
                    Application.DoEvents();
                }
            }

            //删除临时文件夹
            Directory.Delete(tempFolderPath, true);
            #endregion

            //修改文件属性
            foreach (var item in UpdateItems)
            {

                // A second pass applies the stored attributes and UTC times after all content is
                // written. Running it inside the copy loop would let later writes change the times
                // again.
                string filePath = CombineInsideRoot(appPath, item.Path);
                FileSystemInfo info = null;
                //当这个更新包是 绿色程序更新包 时，目录排在后面可能造成“拒绝访问”
                try
                {
                    if (item.IsFile)
                    {
                        info = new FileInfo(filePath);
                    }
                    else
                    {
                        info = new DirectoryInfo(filePath);
                    }

                    //设置文件属性
                    if ((int)info.Attributes != item.FileSystemAttributeValue)
                        info.Attributes = (FileAttributes)item.FileSystemAttributeValue;

                    // Each value is set only when it differs from the stored one.
                    if (info.CreationTimeUtc != item.CreationTimeUtc)
                        info.CreationTimeUtc = item.CreationTimeUtc;

                    if (info.LastAccessTimeUtc != item.LastAccessTimeUtc)
                        info.LastAccessTimeUtc = item.LastAccessTimeUtc;

                    if (info.LastWriteTimeUtc != item.LastWriteTimeUtc)
                        info.LastWriteTimeUtc = item.LastWriteTimeUtc;

                }
                catch (Exception ex)//某些目录可能设置了系统属性，无法修改
                {
                    // Failures on directories are skipped. Failures on files are rethrown and end
                    // the run.
                    if (!item.IsFile) continue;
                    
                    throw ex;
                }

            }
            // The method either returns true or throws.
            return true;
        }

        /// <summary>
        /// Example: base "C:\App" with relative path "..\x" resolves to "C:\x\". That does not
        /// start with "C:\App\", so the call throws IOException.
        /// </summary>
        private static string CombineInsideRoot(string basePath, string relativePath)
        {
            string combined = Extend.PathCombine(basePath, relativePath);
            // A trailing separator is added to both paths so the prefix test respects folder
            // boundaries. "C:\AppData\" does not start with "C:\App\". The comparison ignores
            // case.
            string baseFull = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(combined).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Path is outside of the application folder: " + relativePath);
            return combined;
        }

        private void button_Exit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void button_ChangePath_Click(object sender, EventArgs e)
        {
            // OS major version 5 or lower (Windows 2000/XP era) uses the standard
            // FolderBrowserDialog. Otherwise DotsFolderBrowserDialog is used. The chosen folder is
            // only written to the text box, which UpdateHandler reads when the update starts.
            if (Environment.OSVersion.Version.Major<=5)
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.SelectedPath = textBox_Path.Text;
                if (fbd.ShowDialog(this) == DialogResult.OK)
                {
                    textBox_Path.Text = fbd.SelectedPath;

                }

                return;
            }
            DotsFolderBrowserDialog dbd = new DotsFolderBrowserDialog();
            dbd.DirectoryPath = textBox_Path.Text;
            if (dbd.ShowDialog(this)==DialogResult.OK)
            {
                textBox_Path.Text = dbd.DirectoryPath;
              
            }

        }

        private void button_init_Click(object sender, EventArgs e)
        {
            // The button is hidden. Clicking it reruns the full Init, rereading the package and
            // the registry.
            Init();
        }

        /// <summary>
        /// All three radios share this handler. It fires for both the button being checked and the
        /// one being unchecked, and it reads the current state each time, so the last call leaves a
        /// consistent path and list. In both-targets mode the list is null and the worker assigns
        /// each list per pass.
        /// </summary>
        private void radioButton_UpdateBit_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_Update32.Checked)
            {
                button_ChangePath.Enabled = true;
                textBox_Path.Text = root;
                _UpdateItems = UpdatePackageInfo.UpdateItems;

            }
            else if (radioButton_Update64.Checked)
            {
                button_ChangePath.Enabled = true;
                textBox_Path.Text = root64;
                _UpdateItems = UpdatePackageInfo.UpdateItems64;
            }
            else
            {
                button_ChangePath.Enabled = false;
                textBox_Path.Text = Program.ToLocalString("[全部更新]");
                _UpdateItems = null;
            }
        }
    }
}
