/*
 * Converts between byte arrays and their Base64 or hexadecimal text forms for the encryption
 * helpers. The 十六进制 format selects hex, and every other format value falls back to Base64.
 */
using System;

namespace ZENSANOR.PublicOperation.SecurityHelper
{
    internal class PublicOperation
    {
        /// <summary>
        /// 将十六进制字符串或Base64字符串转换为byte数组
        /// </summary>
        /// <param name="str">转换字符串</param>
        /// <param name="format">转换格式</param>
        /// <returns>byte数组</returns>
        public static byte[] ConvertStringToByteArray(string str, ByteArrayFormat format)
        {
            if (format == ByteArrayFormat.十六进制)
            {
                // Spaces are removed before parsing, so "0A 1F" becomes "0A1F" and yields {0x0A,
                // 0x1F}. An odd number of digits makes the last Substring call throw.
                string s = str.Replace(" ", "");
                byte[] buffer = new byte[s.Length / 2];
                for (int i = 0; i < s.Length; i += 2)
                {
                    buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 0x10);
                }
                return buffer;
            }
            else
            {
                return Convert.FromBase64String(str);
            }
        }

        /// <summary>
        /// 将加密数据byte数组转换为数据字符
        /// </summary>
        /// <param name="bytes">加密后字节数组</param>
        /// <param name="format">转换格式</param>
        /// <returns>加密后数据字符</returns>
        public static string ConvertByteArrayToString(byte[] bytes, ByteArrayFormat format)
        {
            if (format == ByteArrayFormat.十六进制)
            {
                string str = "";
                if (bytes != null)
                {
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        // Each byte becomes two uppercase digits with no separator. A null array
                        // yields an empty string here, while the Base64 branch throws on null.
                        str = str + bytes[i].ToString("X2");
                    }
                }
                return str;
            }
            else
            {
                return Convert.ToBase64String(bytes);
            }
        }
    }
}
