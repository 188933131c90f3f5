/*
 * Computes MD5 digests of text, byte ranges, streams and files and returns them as hexadecimal
 * strings. The stream, file and byte-range methods pass through the private single-argument
 * GetByteMD5, which produces uppercase hex. GetStringMD5 formats its own digest in lowercase, so
 * results from the two paths must be compared without regard to case.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace ZENSANOR.PublicOperation.SecurityHelper
{
    /// <summary>
    /// MD5-Hash摘要
    /// </summary>
    public class MD5Helper
    {
        /// <summary>
        /// 原始字符串  MD5加密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="encode">默认 UTF8 编码</param>
        /// <returns></returns>
        public static string GetStringMD5(string text,Encoding encode=null)
        {
            if (encode == null)
                encode = Encoding.UTF8;

            using (MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider())
            {
                byte[] bytes = provider.ComputeHash(encode.GetBytes(text));

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                {
                    // The x2 format writes each byte as two lowercase digits with a leading zero,
                    // e.g. 0x0A becomes "0a", which gives 32 characters for the 16-byte digest.
                    builder.AppendFormat("{0:x2}", bytes[i]);
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// 原始文件  MD5加密
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileMD5(string path)
        {
            // FileMode.Open throws if the file does not exist. FileShare.Read lets other readers
            // open the file during hashing but refuses writers.
            using (Stream sm = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return GetStreamMD5(sm);
            }
        }

        /// <summary>
        /// 连续的数据流 MD5加密...  Assert(0 &lt;= offset &lt; buffer.Length);& Assert(0 &lt;= count &lt;= buffer.Length - offset);
        /// </summary>
        /// <param name="buffer">一段连续的字节</param>
        /// <param name="offset">哪字节开始</param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public static string GetByteMD5(byte[] buffer, int offset, int count)
        {
            byte[] hash_byte;
            using (MD5CryptoServiceProvider MD5Provider = new MD5CryptoServiceProvider() )
            {
                // The caller must keep offset and count inside buffer, otherwise ComputeHash
                // throws.
                hash_byte = MD5Provider.ComputeHash(buffer, offset, count);
            }
            return GetByteMD5(hash_byte);
        }

        /// <summary>
        /// 数据流 MD5加密...
        /// </summary>
        /// <param name="s">数据流引用</param>
        /// <returns></returns>
        public static string GetStreamMD5(Stream s)
        {
            byte[] hash_byte;
            using (MD5CryptoServiceProvider MD5Provider = new MD5CryptoServiceProvider())
            {
                // Hashes from the stream's current position to its end. The stream is left at its
                // end and is not closed here.
                hash_byte = MD5Provider.ComputeHash(s);
            }
            return GetByteMD5(hash_byte);
        }

        private static string GetByteMD5(byte[] hash_byte)
        {
            string resule = BitConverter.ToString(hash_byte);
            // BitConverter.ToString joins uppercase byte pairs with dashes, e.g. "0A-FF", and
            // removing the dashes leaves "0AFF".
            resule = resule.Replace("-", "");
            return resule;
        }

    }
}
