/*
 * Tests the shared helper library and Program.ToLocalString. Most tests round-trip data through a
 * helper pair (compress, encrypt, serialize) or compare against fixed expected outputs. Each test
 * instance gets its own temporary folder, which the constructor creates and Dispose deletes, and
 * WriteFile puts input files there. Tests in this assembly run one at a time; some set the thread
 * culture or the process-wide MONO_REGISTRY_PATH variable, and two start child processes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using OfflineUpdater;
using Xunit;
using ZENSANOR.PublicOperation;
using ZENSANOR.PublicOperation.SecurityHelper;
using ZENSANOR.PublicOperation.SerializeHelper;
using ZENSANOR.PublicOperation.ToStringHelper;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OfflineUpdater.Tests
{
    /// <summary>
    /// Payload for the binary, dictionary, JSON and SOAP tests; BinaryFormatter needs the
    /// [Serializable] attribute.
    /// </summary>
    [Serializable]
    public class Sample
    {
        public string Name { get; set; }
        public int[] Values { get; set; }
    }

    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs the class once per test, so each test gets a fresh GUID-named folder
        /// under the temp path and no test shares files with another.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "lib-" + Guid.NewGuid());
        /// <summary>
        /// Name mixes Chinese and ASCII text, so round trips must keep non-ASCII characters intact.
        /// </summary>
        readonly Sample sample = new Sample { Name = "名称 name", Values = new[] { 1, 2, 3 } };

        public LibraryTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// Deletes the folder recursively, together with every file WriteFile put there.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Writes the content to a file of that name inside the test folder, overwriting any
        /// earlier one, and returns its full path.
        /// </summary>
        string WriteFile(string name, byte[] content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void GZip_RoundTripsFilesAndByteArrays()
        {
            // 5000 repeated characters compress well, so the zipped array must be shorter; the
            // trailing Chinese character adds multi-byte UTF-8 data.
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 5000) + "尾");
            byte[] zipped = CompressionHelper.GZipCompressByteArray(data);
            Assert.True(zipped.Length < data.Length);
            Assert.Equal(data, CompressionHelper.GZipDecompressByteArray(zipped));

            // The byte-array decompressor must read files written by GZipCompressFile, and
            // GZipDecompressFile must restore the original bytes.
            string source = WriteFile("a.bin", data), gz = source + ".gz", back = source + ".back";
            CompressionHelper.GZipCompressFile(source, gz);
            Assert.Equal(data, CompressionHelper.GZipDecompressByteArray(File.ReadAllBytes(gz)));
            CompressionHelper.GZipDecompressFile(gz, back);
            Assert.Equal(data, File.ReadAllBytes(back));
        }

        [Fact]
        public void DES_RoundTripsStringsInBase64AndHexAndByteArrays()
        {
            string text = "更新 update";
            string base64 = DESHelper.DESEncryptString(text, "key", "iv");
            // Checks that the Base64 output is real ciphertext and not just the Base64 of the
            // plain UTF-8 bytes.
            Assert.NotEqual(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)), base64);
            Assert.Equal(text, DESHelper.DESDecryptString(base64, "key", "iv"));

            string hex = DESHelper.DESEncryptString(text, "key", "iv", ByteArrayFormat.十六进制);
            // The hex form must encode the same cipher bytes as the Base64 form for the same key
            // and IV.
            Assert.Equal(Convert.FromBase64String(base64), HexToBytes(hex));
            // The test expects the hex reader to accept a space inserted after the first byte
            // pair.
            Assert.Equal(text, DESHelper.DESDecryptString(hex.Insert(2, " "), "key", "iv", ByteArrayFormat.十六进制));

            string triple = DESHelper.ThreeDESEncryptString(text, "key", "iv", ByteArrayFormat.十六进制);
            // Triple DES with the same key and IV must give different output from single DES.
            Assert.NotEqual(hex, triple);
            Assert.Equal(text, DESHelper.ThreeDESDecryptString(triple, "key", "iv", ByteArrayFormat.十六进制));

            byte[] data = { 0, 1, 2, 250, 255 };
            byte[] encrypted = DESHelper.DESEncrypt(data, "key", "iv");
            // Five input bytes come out as one 8-byte block, because DES pads short input up to
            // its full block size.
            Assert.Equal(8, encrypted.Length);
            Assert.Equal(data, DESHelper.DESDecrypt(encrypted, "key", "iv"));
            //错误的密钥或无法使用的密钥（空串的 CRC 为 0，是 DES 的弱密钥）要报错，不能原样返回
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => DESHelper.DESDecrypt(encrypted, "other", "iv"));
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => DESHelper.DESEncryptString(text, "", "iv"));
            Assert.Equal(data, DESHelper.ThreeDESDecrypt(DESHelper.ThreeDESEncrypt(data, "key", "iv"), "key", "iv"));
        }

        /// <summary>
        /// Parses two hex digits per byte; an odd trailing digit is ignored because the length is
        /// halved with integer division. Example: "0AFF" gives { 10, 255 }.
        /// </summary>
        static byte[] HexToBytes(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        [Fact]
        public void CRC64_IsTheXzCheckValueAsEightBytes()
        {
            // The expected value is packed with BitConverter, so its byte order matches the
            // helper's output.
            Assert.Equal(BitConverter.GetBytes(0x995DC9BBDF1939FAUL), CRCHelper.GetStringCRC64ByteArray("123456789"));
            Assert.Equal(new byte[8], CRCHelper.GetStringCRC64ByteArray(""));
        }

        [Fact]
        public void MD5_OfStringFileStreamAndByteRange()
        {
            // Expected MD5 of "abc". The string helper should give lowercase hex, while the byte,
            // stream and file helpers give uppercase.
            const string abc = "900150983cd24fb0d6963f7d28e17f72";
            Assert.Equal(abc, MD5Helper.GetStringMD5("abc"));
            byte[] data = Encoding.ASCII.GetBytes("xabcx");
            // Offset 1 and count 3 select "abc" out of "xabcx", so the range overload must hash
            // only those bytes.
            Assert.Equal(abc.ToUpper(), MD5Helper.GetByteMD5(data, 1, 3));
            // A MemoryStream window over the same three bytes must give the same digest.
            Assert.Equal(abc.ToUpper(), MD5Helper.GetStreamMD5(new MemoryStream(data, 1, 3)));
            Assert.Equal(abc.ToUpper(), MD5Helper.GetFileMD5(WriteFile("abc.txt", Encoding.ASCII.GetBytes("abc"))));
            // A missing file must raise FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => MD5Helper.GetFileMD5(Path.Combine(dir, "missing")));
        }

        [Fact]
        public void SHA_OfStringMatchesPublishedValues()
        {
            // SHA1 output is expected as uppercase hex pairs joined by hyphens; the SHA256 and
            // SHA512 results are compared after the hyphens are removed.
            Assert.Equal("A9-99-3E-36-47-06-81-6A-BA-3E-25-71-78-50-C2-6C-9C-D0-D8-9D", SHA1Helper.GetStringSHA1("abc"));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD",
                SHA1Helper.GetStringSHA256("abc").Replace("-", ""));
            Assert.Equal("DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F",
                SHA1Helper.GetStringSHA512("abc").Replace("-", ""));
        }

        [Fact]
        public void BinaryAndDictionary_RoundTripToBytesAndBase64()
        {
            Sample back = BinarySerializeHelper.BinaryDeserialize<Sample>(BinarySerializeHelper.BinarySerialize(sample));
            Assert.Equal(sample.Name, back.Name);
            Assert.Equal(sample.Values, back.Values);

            // Entry "b" is a default Sample with a null Name, so null members must survive both
            // the byte and the Base64 dictionary round trips.
            var dic = new Dictionary<string, Sample> { { "a", sample }, { "b", new Sample() } };
            var fromBytes = DictionarySerializeHelper.DeSerializeDictionary<string, Sample>(DictionarySerializeHelper.SerializeDictionary(dic));
            var fromBase64 = DictionarySerializeHelper.StringDeSerializeDictionary<string, Sample>(DictionarySerializeHelper.StringSerializeDictionary(dic));
            foreach (var result in new[] { fromBytes, fromBase64 })
            {
                // Keys must come back in insertion order, "a" then "b".
                Assert.Equal(new[] { "a", "b" }, result.Keys);
                Assert.Equal(sample.Values, result["a"].Values);
                Assert.Null(result["b"].Name);
            }
        }

        [Fact]
        public void Dictionary_EmptyAndNullStayEmptyAndNull()
        {
            var empty = new Dictionary<int, string>();
            // An empty dictionary maps to an empty byte array or an empty string and back again,
            // while null maps to null in each direction.
            Assert.Empty(DictionarySerializeHelper.SerializeDictionary(empty));
            Assert.Equal("", DictionarySerializeHelper.StringSerializeDictionary(empty));
            Assert.Empty(DictionarySerializeHelper.DeSerializeDictionary<int, string>(new byte[0]));
            Assert.Empty(DictionarySerializeHelper.StringDeSerializeDictionary<int, string>(""));
            Assert.Null(DictionarySerializeHelper.SerializeDictionary<int, string>(null));
            Assert.Null(DictionarySerializeHelper.StringSerializeDictionary<int, string>(null));
            Assert.Null(DictionarySerializeHelper.DeSerializeDictionary<int, string>(null));
            Assert.Null(DictionarySerializeHelper.StringDeSerializeDictionary<int, string>(null));
        }

        [Fact]
        public void Font_RoundTripsThroughBase64Xml()
        {
            // A fractional size and a combined Bold and Underline style check that both survive
            // the XML text round trip.
            using (Font font = new Font(FontFamily.GenericSansSerif, 10.5f, FontStyle.Bold | FontStyle.Underline))
            using (Font back = FontSerializeHelper.ReadXml(FontSerializeHelper.WriteXml(font)))
            {
                Assert.Equal(font.Name, back.Name);
                Assert.Equal(10.5f, back.Size);
                Assert.Equal(FontStyle.Bold | FontStyle.Underline, back.Style);
            }
        }

        [Fact]
        public void Image_RoundTripsToBytesAndBase64()
        {
            using (Bitmap bmp = new Bitmap(3, 2))
            {
                // One pixel gets a distinct opaque colour, so the byte round trip can be checked
                // at that position before the image goes through the Base64 pair.
                bmp.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));
                using (Bitmap back = (Bitmap)ImageSerializeHelper.BytesToImage(ImageSerializeHelper.ImageToBytes(bmp)))
                using (Image png = ImageSerializeHelper.Base64ToImg(ImageSerializeHelper.ImgToBase64(back)))
                {
                    Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), back.GetPixel(2, 1).ToArgb());
                    Assert.Equal(new Size(3, 2), png.Size);
                    // The Base64 round trip is expected to yield a PNG, judged by the image's
                    // RawFormat GUID.
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, png.RawFormat.Guid);
                }
            }
        }

        [Fact]
        public void JSON_PlainAndWith3DES()
        {
            string json = JSONSerializeHelper.JSONSerialize(sample);
            // Pins the exact JSON text: property order, no whitespace, and the Chinese characters
            // written unescaped.
            Assert.Equal("{\"Name\":\"名称 name\",\"Values\":[1,2,3]}", json);
            Assert.Equal(json, JSONSerializeHelper.JSONSerializeObject(sample));
            Assert.Equal(sample.Values, JSONSerializeHelper.JSONDeserialize<Sample>(json).Values);
            Assert.Equal(sample.Name, ((Sample)JSONSerializeHelper.JSONDeserializeObject(typeof(Sample), json)).Name);

            // The 3DES variant must hide property names, and both serialize overloads must give
            // identical ciphertext for the same key and IV.
            string cipher = JSONSerializeHelper.JSONSerializeWith3DES(sample, "key", "iv");
            Assert.DoesNotContain("Name", cipher);
            Assert.Equal(cipher, JSONSerializeHelper.JSONSerializeObjectWith3DES(sample, "key", "iv"));
            Assert.Equal(sample.Name, JSONSerializeHelper.JSONDeserializeWith3DES<Sample>(cipher, "key", "iv").Name);
            Assert.Equal(sample.Values, ((Sample)JSONSerializeHelper.JSONDeserializeObjectWith3DES(typeof(Sample), cipher, "key", "iv")).Values);
        }

        [Fact]
        public void Soap_ToStringAndFile_MissingFileGivesDefault()
        {
            string soap = SoapSerializeHelper.SoapSerialize(sample, Encoding.UTF8);
            Assert.Contains("SOAP-ENV:Envelope", soap);
            Assert.Equal(sample.Values, SoapSerializeHelper.SoapDeserialize<Sample>(soap, Encoding.UTF8).Values);

            string file = Path.Combine(dir, "sample.soap");
            Assert.True(SoapSerializeHelper.FileSoapSerialize(sample, Encoding.UTF8, file));
            Assert.Equal(sample.Name, SoapSerializeHelper.FileSoapDeserialize<Sample>(file, Encoding.UTF8).Name);
            // Reading a file that does not exist gives null (the default for Sample) instead of
            // throwing, and serializing null also gives null.
            Assert.Null(SoapSerializeHelper.FileSoapDeserialize<Sample>(Path.Combine(dir, "missing"), Encoding.UTF8));
            Assert.Null(SoapSerializeHelper.SoapSerialize<Sample>(null, Encoding.UTF8));
        }

        [Fact]
        public void ByteLength_ToUnitStrings()
        {
            // The invariant culture fixes a comma as the thousands separator and a dot as the
            // decimal point in the expected strings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // 1536 bytes shown in B is "1,536.00 B" with the default two decimals; in KB,
            // 1536/1024 = 1.5 gives "1.50 KB".
            Assert.Equal("1,536.00 B", ByteLengthToStringHelper.ByteLengthToString(1536, ByteLengthToStringHelper.SizeUnit.B));
            Assert.Equal("1.50 KB", ByteLengthToStringHelper.ByteLengthToString(1536, ByteLengthToStringHelper.SizeUnit.KB));
            // These positional arguments are expected to give one decimal, no thousands separator,
            // no space and a lowercase unit: 1536*1024 bytes is 1536 KB.
            Assert.Equal("1536.0kb", ByteLengthToStringHelper.ByteLengthToString(1536 * 1024, ByteLengthToStringHelper.SizeUnit.KB, false, 1, true, false, true));
            // 2L << 30 bytes is 2 GB, shown as "2" with the abbreviated unit "G".
            Assert.Equal("2 G", ByteLengthToStringHelper.ByteLengthToString(2L << 30, ByteLengthToStringHelper.SizeUnit.GB, Decimal: 0, AbbreviationUnitString: true));
            // 3L << 40 bytes is 3 TB; AddUnitString false leaves only the number.
            Assert.Equal("3", ByteLengthToStringHelper.ByteLengthToString(3L << 40, ByteLengthToStringHelper.SizeUnit.TB, Decimal: 0, AddUnitString: false));
            Assert.Equal("0 MB", ByteLengthToStringHelper.ByteLengthToString(0, ByteLengthToStringHelper.SizeUnit.MB));
            // The smart variant picks the unit from the value itself: 1023 bytes stays "1,023.00
            // B" rather than moving to KB, 1L << 20 is exactly "1.00 MB", and 5L << 50 is "5.00
            // PB".
            Assert.Equal("1,023.00 B", ByteLengthToStringHelper.SmartByteLengthToStringWithoutCarry(1023));
            Assert.Equal("1.00 MB", ByteLengthToStringHelper.SmartByteLengthToStringWithoutCarry(1L << 20));
            Assert.Equal("5.00 PB", ByteLengthToStringHelper.SmartByteLengthToStringWithoutCarry(5L << 50));
        }

        [Fact]
        public void Explorer_OpensFoldersSitesAndPrograms()
        {
            // The stubs folder five levels above the test output directory is put first on PATH,
            // so the commands the helpers launch are looked up there first.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            const string e = "ZENSANOR.PublicOperation.ExplorerHelper.";
            // One csharp script calls all four helpers. The expected lines are the folder, the
            // URL, an "/n,/select," argument for the file, and the program's own output.
            string code = e + "OpenFolder(\"/tmp/a b\"); " + e + "OpenWebSite(\"http://localhost/x?y=1\"); "
                + e + "OpenFolderAndSelectFile(\"/tmp/c.txt\"); " + e + "OpenProgram(\"/bin/echo\", \"program ran\");";
            var csharp = new System.Diagnostics.ProcessStartInfo("csharp", "-r:ZENSANOR.PublicOperation.dll -e '" + code + "'")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            csharp.EnvironmentVariables["PATH"] = stubs + ":" + Environment.GetEnvironmentVariable("PATH");
            string output = System.Diagnostics.Process.Start(csharp).StandardOutput.ReadToEnd();
            string[] lines = output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Sorting ordinally makes the comparison independent of the order in which the
            // launched programs write.
            Array.Sort(lines, StringComparer.Ordinal);
            Assert.Equal(new[] { "/n,/select,/tmp/c.txt", "/tmp/a b", "http://localhost/x?y=1", "program ran" }, lines);
        }

        [Fact]
        public void FileEncrypt_DecryptsAPackagesFileInPlace()
        {
            byte[] data = Encoding.UTF8.GetBytes("package file 内容");
            // Encrypts with the same string as key and IV, as DecryptFile passes its key twice,
            // then expects the file to be overwritten with the plain bytes.
            string path = WriteFile("enc.bin", DESHelper.DESEncrypt(data, "file key", "file key"));
            FileEncrypt.DecryptFile(path, "file key");
            Assert.Equal(data, File.ReadAllBytes(path));
        }

        [Fact]
        public void Extend_PathCombineKeepsTheRootBeforeALeadingSeparator()
        {
            string root = Path.Combine(dir, "root");
            string sep = Path.DirectorySeparatorChar.ToString();
            // A leading separator on the second part must not make it a rooted path that replaces
            // the root, and a trailing separator on the root must not be doubled.
            Assert.Equal(Path.Combine(root, "sub", "a.txt"), Extend.PathCombine(root, sep + "sub" + sep + "a.txt"));
            Assert.Equal(Path.Combine(root, "a.txt"), Extend.PathCombine(root + sep, "a.txt"));
        }

        [Fact]
        public void Registry_SetGetExistsAndDelete()
        {
            string registry = Path.Combine(dir, "registry");
            // Points Mono's file-based registry at the test folder, so LocalMachine writes land
            // under dir/registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            //Mono 的注册表把子键名存为小写，GetSubKeyNames 也返回小写
            const string key = @"SOFTWARE\OfflineUpdaterTest\app";
            Assert.False(RegistryHelper.IsRegistryExist(Registry.LocalMachine, key, "Path"));
            // Before anything is set, a missing value reads as an empty string and IsRegistryExist
            // returns false.
            Assert.Equal("", RegistryHelper.GetRegistryData(Registry.LocalMachine, key, "Path"));

            RegistryHelper.SetRegistryData(Registry.LocalMachine, key, "Path", "/opt/app");
            // Flush writes the key to disk, so the LocalMachine folder check can see it.
            Registry.LocalMachine.Flush();
            Assert.True(Directory.Exists(Path.Combine(registry, "LocalMachine")));
            Assert.True(RegistryHelper.IsRegistryExist(Registry.LocalMachine, key, "Path"));
            Assert.False(RegistryHelper.IsRegistryExist(Registry.LocalMachine, key, "Other"));
            Assert.Equal("/opt/app", RegistryHelper.GetRegistryData(Registry.LocalMachine, key, "Path"));

            // Deleting under a parent that does not exist must not throw. Deleting the app subkey
            // under its real parent removes the Path value with it.
            RegistryHelper.DeleteRegist(Registry.LocalMachine, @"SOFTWARE\OfflineUpdaterTest\missing", "app");
            RegistryHelper.DeleteRegist(Registry.LocalMachine, @"SOFTWARE\OfflineUpdaterTest", "app");
            Assert.False(RegistryHelper.IsRegistryExist(Registry.LocalMachine, key, "Path"));
        }

        [Theory]
        [InlineData("zh-CN", "更新包已损坏！", "Program 32位")]
        [InlineData("zh-TW", "此更新檔案已損壞！", "Program x86")]
        [InlineData("zh-HK", "此更新檔案已損壞！", "Program x86")]
        [InlineData("en-US", "This update package is broken!", "Program x86")]
        public void ToLocalString_WholeAndInPartPerCulture(string culture, string whole, string part)
        {
            // The expected strings show the lookup follows CurrentUICulture: zh-CN keeps the
            // Simplified text, zh-TW and zh-HK share one Traditional result, and en-US gets
            // English.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            Assert.Equal(whole, Program.ToLocalString("更新包已损坏！"));
            // With true, the extension replaces a matching fragment inside a longer string.
            // Program.ToLocalString only replaces whole strings, so "Program 32位" stays unchanged,
            // and text with no match comes back as is.
            Assert.Equal(part, "Program 32位".ToLocalString(true));
            Assert.Equal("Program 32位", Program.ToLocalString("Program 32位"));
            Assert.Equal("no row", "no row".ToLocalString(true));
        }
    }
}
