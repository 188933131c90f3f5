/*
 * Runs a packaged updater under mono as a user would and drives its windows with xdotool. Child
 * processes get registry and config folders inside a per-session temp directory. The usual order
 * is Folder and Write to lay out files, Build, optionally Record, Start, then Find or Click and
 * Exited. Dispose kills a still-running updater and deletes the executable and the session folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace OfflineUpdater.Tests
{
    /// <summary>
    /// One run of a packaged updater as a user starts it: its own registry and config folders,
    /// windows found and clicked by their text with xdotool.
    /// </summary>
    public sealed class UpdaterSession : IDisposable
    {
        public const string DefaultKey = @"SOFTWARE\WOW6432Node\cydetec\dorriria";
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "upd-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The executable gets a random name in Bin, the working directory of every Run, so each
        /// session has its own file.
        /// </summary>
        public readonly string Exe = Path.Combine(Bin, Guid.NewGuid().ToString("N") + ".exe");
        Process process;

        public UpdaterSession() { Directory.CreateDirectory(Dir); }

        public string Folder(string name)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public string Write(string folder, string relativePath, string content)
        {
            string path = Path.Combine(folder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public void Build(string folder, UpdatePackage package, string folder64 = null)
        {
            PackageBuilder.PackageBuilder.Build(folder, Exe, package, folder64);
        }

        /// <summary>
        /// Takes key and path pairs; each pair writes a Path value under that LocalMachine key in a
        /// csharp child that uses this session's registry folder, which is then flushed and
        /// awaited. An odd count throws IndexOutOfRangeException.
        /// </summary>
        public void Record(params string[] keysAndPaths)
        {
            string code = "";
            for (int i = 0; i < keysAndPaths.Length; i += 2)
                code += "OfflineUpdater.RegistryHelper.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, @\"" + keysAndPaths[i]
                    + "\", \"Path\", \"" + keysAndPaths[i + 1] + "\"); ";
            Run("csharp", "-r:OfflineUpdater.exe -e '" + code + "Microsoft.Win32.Registry.LocalMachine.Flush();'").WaitForExit();
        }

        public Process Run(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, WorkingDirectory = Bin };
            // LANG=C with LC_ALL removed gives the child a fixed locale; the two folder variables
            // keep registry and config state inside the session folder.
            info.EnvironmentVariables["LANG"] = "C";
            info.EnvironmentVariables.Remove("LC_ALL");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Dir, "registry");
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Dir, "config");
            return Process.Start(info);
        }

        public void Start() { process = Run("mono", Exe); }

        public string Find(string name, int seconds = 20)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(300))
            {
                // Matches the whole visible window title as a regular expression, which is why
                // square brackets are escaped. The first id wins when several match, and empty
                // output means no window yet, so the search is retried every 300 ms until the time
                // runs out.
                string id = Xdotool("search --onlyvisible --name '^" + name.Replace("[", "\\[").Replace("]", "\\]") + "$'").Split('\n')[0];
                if (id != "") return id;
            }
            return null;
        }

        public void Click(string name)
        {
            string id = Find(name);
            if (id == null) throw new TimeoutException("no window named " + name);
            // Clicks 5 pixels in from the window's top-left corner.
            Xdotool("mousemove --window " + id + " 5 5 click 1");
        }

        public string Xdotool(string args)
        {
            var info = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
                return p.StandardOutput.ReadToEnd().Trim();
        }

        /// <summary>
        /// Waits up to the given seconds, and false means the updater is still running; Start must
        /// have been called first, or process is null.
        /// </summary>
        public bool Exited(int seconds = 30)
        {
            return process.WaitForExit(seconds * 1000);
        }

        public void Dispose()
        {
            // The updater is killed before Exe is deleted; deleting Dir also removes the registry
            // and config state.
            if (process != null && !process.HasExited) process.Kill();
            File.Delete(Exe);
            Directory.Delete(Dir, true);
        }
    }
}
