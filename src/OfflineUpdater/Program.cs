/*
 * Starts the Windows Forms message loop with MainForm. It also provides ToLocalString, a string
 * extension that maps the simplified Chinese UI texts to traditional Chinese or English depending
 * on the current UI culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

namespace OfflineUpdater
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // A message box appears before the form starts when the lower-cased machine name
            // contains this text.
            if (Environment.MachineName.ToLower().Contains("dev-machine"))
            {
                MessageBox.Show("DEBUG");
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());

        }

        /// <summary>
        /// Each entry holds the simplified Chinese text that is matched, its traditional Chinese
        /// form and its English form. Exact-match lookups take the first entry whose key equals the
        /// source.
        /// </summary>
        private static List<Tuple<string, string, string>> Dic = new List<Tuple<string, string, string>>() { 
                new Tuple<string, string, string>("velteria", "galrinia", "JalneTor Offline Updater"),
                new Tuple<string, string, string>("更新包已损坏！", "此更新檔案已損壞！", "This update package is broken!"),
                new Tuple<string, string, string>("程序路径", "軟體路徑", "APP Path"),
                new Tuple<string, string, string>("32位", "x86", "x86"),
                new Tuple<string, string, string>("64位", "x64", "x64"),
                 new Tuple<string, string, string>("32/64位", "x86_64", "x86_64"),
                new Tuple<string, string, string>("更改路径", "更改路徑", "Position"),
                new Tuple<string, string, string>("立即更新", "立即更新", "update"),
                new Tuple<string, string, string>("退出", "退出", "exit"),
                new Tuple<string, string, string>("程序路径不存在", "程序路徑不存在", "Install position not found!"),
                new Tuple<string, string, string>("MD5校验失败", "MD5校驗失敗", "MD5 check failed"),
                new Tuple<string, string, string>("[全部更新]", "[全部更新]", "[UpdateALL]"),
                new Tuple<string, string, string>("更新说明", "更新說明", "Description"),
                new Tuple<string, string, string>("程序正在运行", "程式正在執行", "Program is running"),
                new Tuple<string, string, string>("以下程序正在运行，更新前需要结束：", "以下程式正在執行，更新前需要結束：", "These programs are running and must be ended before the update:"),
                new Tuple<string, string, string>("结束进程", "結束處理程序", "End them"),
                new Tuple<string, string, string>("重试", "重試", "Retry"),
                new Tuple<string, string, string>("取消", "取消", "Cancel"),
                new Tuple<string, string, string>("选择文件夹", "選擇資料夾", "Select folder")
        };
        
        /// <summary>
        /// Text with no matching entry is returned unchanged. LCIDs 1028 and 3076 get the
        /// traditional form. LCID 2052 gets the source unchanged, since the keys are already
        /// simplified Chinese. Every other culture gets English.
        /// </summary>
        public static string ToLocalString(this string source,bool part=false)
        {
            if (part)
            {
                // Partial mode picks the longest key contained in the source and replaces every
                // occurrence of that one key. For example, "32/64位" contains both "32/64位" and
                // "64位", and the longer key wins, giving "x86_64" in English.
                var result = Dic.Where(s => source.Contains(s.Item1)).OrderByDescending(s => s.Item1.Length).FirstOrDefault();
                if (result == null) return source;
                //简体
                int lcid = CultureInfo.CurrentUICulture.LCID;
                const int ZH_HK = 3076;
                const int ZH_TW = 1028;
                const int ZH_CN = 2052;
                if (lcid == ZH_TW || lcid == ZH_HK)
                {
                    return source.Replace(result.Item1, result.Item2);
                }
                else if (lcid == ZH_CN)
                {
                    return source;
                }
                else
                {
                    return source.Replace(result.Item1, result.Item3);
                }
            }
            else
            {
                // Exact mode needs the whole string to equal a key and returns the mapped text
                // itself.
                var result = Dic.FirstOrDefault(s => s.Item1 == source);
                if (result == null) return source;
                //简体
                int lcid = CultureInfo.CurrentUICulture.LCID;
                const int ZH_HK = 3076;
                const int ZH_TW = 1028;
                const int ZH_CN = 2052;
                if (lcid == ZH_TW || lcid == ZH_HK)
                {
                    return result.Item2;
                }
                else if (lcid == ZH_CN)
                {
                    return source;
                }
                else
                {
                    return result.Item3;
                }
            }
        }
    }
}
