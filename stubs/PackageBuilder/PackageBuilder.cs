// Stand-in for the maker's packaging tool, which is not part of this repository. It is written
// from what MainForm.Init and MainForm.UpdateHandler read: it copies the OfflineUpdater.exe beside
// it and appends the files' stored bytes, the binary-serialized UpdatePackage and a 16-byte trailer
// (package length, offset where the appended data starts; Int64 each).
using System;
using System.Collections.Generic;
using System.IO;
using OfflineUpdater;
using ZENSANOR.PublicOperation;
using ZENSANOR.PublicOperation.SecurityHelper;
using ZENSANOR.PublicOperation.SerializeHelper;

namespace PackageBuilder
{
    public static class PackageBuilder
    {
        //MainForm 传给 FileEncrypt.DecryptFile 的密钥
        public const string FileKey = "YOUR_FILE_KEY";

        const string Usage = "usage: PackageBuilder.exe <folder> <out.exe> [--folder64 <folder>] [--title T] [--remark R]"
            + " [--compress] [--encrypt] [--x64] [--kill name,name] [--reg path]";

        static int Main(string[] args)
        {
            if (args.Length < 2)
                return PrintUsage();
            UpdatePackage package = new UpdatePackage();
            string folder64 = null;
            for (int i = 2; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg == "--compress") package.IsFileCompression = true;
                else if (arg == "--encrypt") package.IsFileEncryption = true;
                else if (arg == "--x64") package.Is64Bit = true;
                else if (i + 1 >= args.Length) return PrintUsage();
                else if (arg == "--folder64") folder64 = args[++i];
                else if (arg == "--title") package.UpdaterFormName = args[++i];
                else if (arg == "--remark") package.UpdateRemark = args[++i];
                else if (arg == "--reg") package.CustomRegPath = args[++i];
                else if (arg == "--kill") { package.KillProcess = true; package.KillProcessName = args[++i]; }
                else return PrintUsage();
            }
            Build(args[0], args[1], package, folder64);
            return 0;
        }

        static int PrintUsage()
        {
            Console.Error.WriteLine(Usage);
            return 1;
        }

        /// <summary>
        /// 把 folder（合并包时还有 folder64）的文件附加到 OfflineUpdater.exe 的副本 outputPath 之后
        /// </summary>
        public static void Build(string folder, string outputPath, UpdatePackage package, string folder64 = null)
        {
            File.Copy(typeof(UpdatePackage).Assembly.Location, outputPath, true);
            using (FileStream output = new FileStream(outputPath, FileMode.Append, FileAccess.Write))
            {
                long attachStartPosition = output.Position;
                package.UpdateItems = AppendFolder(folder, output, package);
                if (folder64 != null)
                {
                    package.IsMergePackage = true;
                    package.UpdateItems64 = AppendFolder(folder64, output, package);
                }
                byte[] packageBytes = BinarySerializeHelper.BinarySerialize(package);
                output.Write(packageBytes, 0, packageBytes.Length);
                output.Write(BitConverter.GetBytes((long)packageBytes.Length), 0, 8);
                output.Write(BitConverter.GetBytes(attachStartPosition), 0, 8);
            }
        }

        static List<UpdateItem> AppendFolder(string folder, FileStream output, UpdatePackage package)
        {
            folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            List<UpdateItem> items = new List<UpdateItem>();
            foreach (string path in Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories))
            {
                FileSystemInfo info = File.Exists(path) ? (FileSystemInfo)new FileInfo(path) : new DirectoryInfo(path);
                UpdateItem item = new UpdateItem
                {
                    Name = info.Name,
                    Path = path.Substring(folder.Length),
                    IsFile = info is FileInfo,
                    CreationTimeUtc = info.CreationTimeUtc,
                    LastAccessTimeUtc = info.LastAccessTimeUtc,
                    LastWriteTimeUtc = info.LastWriteTimeUtc,
                    FileSystemAttributeValue = (int)info.Attributes
                };
                if (item.IsFile)
                {
                    item.SourceSize = ((FileInfo)info).Length;
                    item.MD5 = MD5Helper.GetFileMD5(path);
                    item.StartPosition = output.Position;
                    if (item.SourceSize > 0)
                    {
                        byte[] stored = ReadStoredBytes(path, package);
                        output.Write(stored, 0, stored.Length);
                        item.CompressionSize = stored.Length;
                    }
                }
                items.Add(item);
            }
            return items;
        }

        static byte[] ReadStoredBytes(string path, UpdatePackage package)
        {
            byte[] stored;
            if (package.IsFileCompression)
            {
                string tempFile = Path.GetTempFileName();
                CompressionHelper.GZipCompressFile(path, tempFile);
                stored = File.ReadAllBytes(tempFile);
                File.Delete(tempFile);
            }
            else
            {
                stored = File.ReadAllBytes(path);
            }
            if (package.IsFileEncryption)
                stored = DESHelper.DESEncrypt(stored, FileKey, FileKey);
            return stored;
        }
    }
}
