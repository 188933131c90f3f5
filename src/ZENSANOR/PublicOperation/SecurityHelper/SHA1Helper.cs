/*
 * Hashes strings with SHA-1, SHA-256 or SHA-512 after encoding them, UTF-8 by default. Each method
 * returns the digest through GetStringValue as dash-separated uppercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANOR.PublicOperation.SecurityHelper
{

    public class SHA1Helper
    {
        /// <summary>
        /// 对字符串进行SHA加密
        /// </summary>
        /// <param name="strIN">准备加密的字符串</param>
        /// <param name="encode">默认 UTF8 编码</param>
        /// <returns>加密后返回的HASH值</returns>
        public static string GetStringSHA1(string strIN, Encoding encode = null)
        {
            if (encode == null)
                encode = Encoding.UTF8;

            byte[] SHA1Data;
            SHA1 sha1 = new SHA1CryptoServiceProvider();
            // A null strIN makes GetBytes throw, while an empty string still yields a full 20-byte
            // digest.
            SHA1Data = sha1.ComputeHash(encode.GetBytes(strIN));
            // Clear releases the resources held by the algorithm instance once the digest has been
            // read out.
            sha1.Clear();
            return GetStringValue(SHA1Data);
        }


        /// <summary>
        /// 将字节数组格式换成十六进制表示
        /// </summary>
        /// <param name="tmpByte"></param>
        /// <returns></returns>
        private static string GetStringValue(byte[] tmpByte)
        {
            // The dashes stay in, unlike in MD5Helper's output. A 20-byte SHA-1 digest gives 59
            // characters (40 digits plus 19 dashes), SHA-256 gives 95 and SHA-512 gives 191.
            return BitConverter.ToString(tmpByte);
        }


        /// <summary>
        /// 对字符串进行SHA256加密
        /// </summary>
        /// <param name="strIN">准备加密的字符串</param>
        /// <param name="encode">默认 UTF8 编码</param>
        /// <returns>加密后返回的HASH值</returns>
        public static string GetStringSHA256(string strIN, Encoding encode = null)
        {
            if (encode == null)
                encode = Encoding.UTF8;

            byte[] SHA256Data;
            SHA256 sha256 = new SHA256Managed();
            SHA256Data = sha256.ComputeHash(encode.GetBytes(strIN));
            sha256.Clear();
            return GetStringValue(SHA256Data);
        }


        /// <summary>
        /// 对字符串进行SHA512加密
        /// </summary>
        /// <param name="strIN">准备加密的字符串</param>
        /// <param name="encode">默认 UTF8 编码</param>
        /// <returns>加密后返回的HASH值</returns>
        public static string GetStringSHA512(string strIN, Encoding encode = null)
        {
            if (encode == null)
                encode = Encoding.UTF8;

            byte[] SHA512Data;
            SHA512 sha512 = new SHA512Managed();
            // This follows the same steps as the SHA-1 method but produces a 64-byte digest, and
            // it uses the Managed implementation rather than a CryptoServiceProvider.
            SHA512Data = sha512.ComputeHash(encode.GetBytes(strIN));
            sha512.Clear();
            return GetStringValue(SHA512Data);
        }

    }

}
