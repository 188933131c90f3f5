/*
 * Checks the offline updater end to end, one test per behaviour. Each test builds an updater from
 * the source folder with `s.Build` and package options, stores install folders under
 * registry-style keys with `s.Record`, and starts the updater. It then drives the window through
 * `s.Click` and `s.Find` and checks the files the run left in the install folder. All state lives
 * in one `UpdaterSession` per test, which the constructor creates and `Dispose` tears down.
 */
using System;
using System.IO;
using Xunit;

namespace OfflineUpdater.Tests
{
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets a fresh session and
        /// folders, released by `Dispose` after the test.
        /// </summary>
        readonly UpdaterSession s = new UpdaterSession();
        readonly string source, install;

        public UpdaterTests()
        {
            source = s.Folder("new");
            install = s.Folder("install");
            // Every package holds at least this one file, so any successful update leaves `a.txt`
            // behind in the chosen folder.
            s.Write(source, "a.txt", "new a");
        }

        public void Dispose() { s.Dispose(); }

        /// <summary>
        /// This is the success path shared by several tests: the updater must close by itself once
        /// its final OK is clicked.
        /// </summary>
        void UpdateAndConfirm()
        {
            s.Click("update");
            s.Click("OK");
            Assert.True(s.Exited());
        }

        [Fact]
        public void Open_ShowsTitleRemarkAndEnglishTexts()
        {
            s.Build(source, new UpdatePackage { UpdaterFormName = "My Update", UpdateRemark = "Fixes" });
            s.Start();
            foreach (string name in new[] { "My Update", "Fixes", "Description", "APP Path", "Position", "update", "exit" })
                Assert.NotNull(s.Find(name));
        }

        [Fact]
        public void Open_WithoutPackage_SaysBrokenAndExits()
        {
            // Only the plain updater executable is copied, with no `Build` call, so the updater
            // starts with nothing to install.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OfflineUpdater.exe"), s.Exe);
            s.Start();
            Assert.NotNull(s.Find("OK"));
            Assert.Null(s.Find("update", 1));
            s.Click("OK");
            Assert.True(s.Exited(10));
        }

        [Fact]
        public void Update_WritesEveryFileWithItsContentAndTimes()
        {
            DateTime time = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            // The file is written again here only to get its path back, so its write time can be
            // fixed to a known value.
            File.SetLastWriteTimeUtc(s.Write(source, "a.txt", "new a"), time);
            File.SetLastWriteTimeUtc(s.Write(source, "sub/b.txt", "new b"), time);
            // A zero-length file checks that empty content survives compression and encryption.
            File.SetLastWriteTimeUtc(s.Write(source, "empty.txt", ""), time);
            s.Write(install, "a.txt", "old a");
            s.Build(source, new UpdatePackage { IsFileCompression = true, IsFileEncryption = true });
            s.Record(UpdaterSession.DefaultKey, install);
            s.Start();
            UpdateAndConfirm();
            foreach (var file in new[] { "a.txt", "sub/b.txt", "empty.txt" })
            {
                Assert.Equal(File.ReadAllText(Path.Combine(source, file)), File.ReadAllText(Path.Combine(install, file)));
                Assert.Equal(time, File.GetLastWriteTimeUtc(Path.Combine(install, file)));
            }
            // The install folder must hold `sub` and no other folder, so the update creates no
            // extra directories.
            Assert.Equal(new[] { Path.Combine(install, "sub") }, Directory.GetDirectories(install));
        }

        [Fact]
        public void Update_FolderMissing_SaysSoAndWritesNothing()
        {
            string missing = Path.Combine(s.Dir, "missing");
            s.Build(source, new UpdatePackage());
            s.Record(UpdaterSession.DefaultKey, missing);
            s.Start();
            s.Click("update");
            s.Click("OK");
            // Unlike a successful update, the updater stays open after the message, and the update
            // button is still shown.
            Assert.False(s.Exited(3));
            Assert.NotNull(s.Find("update"));
            Assert.False(Directory.Exists(missing));
        }

        [Fact]
        public void Update_AlteredByte_LogsMD5FailureAndKeepsOldFile()
        {
            s.Write(install, "a.txt", "old a");
            s.Build(source, new UpdatePackage());
            using (FileStream fs = new FileStream(s.Exe, FileMode.Open))
            {
                // The position is the size of the plain updater executable, so the write
                // overwrites the first byte that `Build` placed after it.
                fs.Position = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OfflineUpdater.exe")).Length;
                fs.WriteByte((byte)'N');
            }
            s.Record(UpdaterSession.DefaultKey, install);
            s.Start();
            UpdateAndConfirm();
            string log = Directory.GetFiles(Path.Combine(s.Dir, "config", "DotsOfflineUpdater"), "errorlog-*")[0];
            Assert.Contains("MD5 check failed", File.ReadAllText(log));
            Assert.Equal("old a", File.ReadAllText(Path.Combine(install, "a.txt")));
        }

        /// <summary>
        /// With no custom path, the 64-bit case uses the default key plus "(x64)". A custom path in
        /// the 32-bit case goes under `SOFTWARE\WOW6432Node`.
        /// </summary>
        [Theory]
        [InlineData(true, null, UpdaterSession.DefaultKey + "(x64)")]
        [InlineData(false, @"acme\app", @"SOFTWARE\WOW6432Node\acme\app")]
        public void Open_FindsTheInstallFolderUnderThePackagesKey(bool x64, string reg, string key)
        {
            s.Build(source, new UpdatePackage { Is64Bit = x64, CustomRegPath = reg });
            // The default key points at a decoy folder, so finding `install` on screen proves the
            // updater read the key chosen by the package options.
            s.Record(UpdaterSession.DefaultKey, s.Folder("other"), key, install);
            s.Start();
            Assert.NotNull(s.Find(install));
        }

        [Fact]
        public void ChangePath_TheChosenFolderIsUpdated()
        {
            s.Build(source, new UpdatePackage());
            s.Start();
            s.Click("Position");
            Assert.NotNull(s.Find("File name:"));
            s.Xdotool("type '" + install + "/folder'");
            s.Xdotool("key Return");
            // This waits for the file dialog to close, checking at most 20 times 300 ms apart,
            // about 6 seconds, before updating.
            for (int i = 0; i < 20 && s.Find("File name:", 1) != null; i++)
                System.Threading.Thread.Sleep(300);
            UpdateAndConfirm();
            Assert.Equal("new a", File.ReadAllText(Path.Combine(install, "a.txt")));
        }

        [Theory]
        [InlineData("End them", true)]
        [InlineData("Retry", true)]
        [InlineData("Cancel", false)]
        public void Update_RunningProgramIsEndedFirstOrTheUpdaterQuits(string button, bool ended)
        {
            // A random name stops other running programs from matching the process name the
            // updater looks for.
            string name = "slp" + new Random().Next(100000, 999999);
            File.Copy("/bin/sleep", Path.Combine(s.Dir, name));
            var sleeper = s.Run(Path.Combine(s.Dir, name), "60");
            try
            {
                // The first entry, `nothing`, matches no process, so the updater still has to find
                // the copied sleep command as the second entry.
                s.Build(source, new UpdatePackage { KillProcess = true, KillProcessName = "nothing," + name });
                s.Record(UpdaterSession.DefaultKey, install);
                s.Start();
                s.Click("update");
                Assert.NotNull(s.Find("Program is running"));
                // For Retry, the program is ended before the click, so the second check finds
                // nothing running and the update goes ahead.
                if (button == "Retry") { sleeper.Kill(); sleeper.WaitForExit(); }
                s.Click(button);
                if (ended) s.Click("OK");
                Assert.True(s.Exited());
                Assert.Equal(ended, sleeper.HasExited);
                Assert.Equal(ended, File.Exists(Path.Combine(install, "a.txt")));
            }
            finally
            {
                // This stops the 60-second sleeper if an assertion failed before it was ended.
                if (!sleeper.HasExited) sleeper.Kill();
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MergePackage_UpdatesEachFolderFromItsOwnList(bool both)
        {
            string source64 = s.Folder("new64"), install64 = s.Folder("install64");
            s.Write(source64, "b64.txt", "new b64");
            // The third argument adds a second source list. The x64 install folder must get only
            // that list's file, never `a.txt`.
            s.Build(source, new UpdatePackage(), source64);
            if (both)
                s.Record(UpdaterSession.DefaultKey, install, UpdaterSession.DefaultKey + "(x64)", install64);
            else
                s.Record(UpdaterSession.DefaultKey + "(x64)", install64);
            s.Start();
            // When both keys are recorded, the window shows `[UpdateALL]` instead of a single
            // folder.
            Assert.NotNull(s.Find(both ? "[UpdateALL]" : install64));
            UpdateAndConfirm();
            Assert.Equal(both, File.Exists(Path.Combine(install, "a.txt")));
            Assert.False(File.Exists(Path.Combine(install64, "a.txt")));
            Assert.Equal("new b64", File.ReadAllText(Path.Combine(install64, "b64.txt")));
        }

        [Fact]
        public void Exit_QuitsAndWritesNothing()
        {
            s.Build(source, new UpdatePackage());
            s.Record(UpdaterSession.DefaultKey, install);
            s.Start();
            s.Click("exit");
            Assert.True(s.Exited(10));
            // Exit must leave the install folder exactly as empty as the constructor created it.
            Assert.Empty(Directory.GetFileSystemEntries(install));
        }
    }
}
