/*
 * Encrypts and decrypts data with DES in the provider's default mode and padding, turning the key
 * and IV strings into byte arrays through CRCHelper. The string methods convert text to UTF-8 and
 * call the byte-array methods. PublicOperation then turns the result into Base64 or hex, and
 * decryption runs the same path backwards. The ThreeDES methods reuse the single-DES methods three
 * times with the same key and IV. A value can only be decrypted with the same key, IV, method
 * family and string format that were used to encrypt it.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANOR.PublicOperation.SecurityHelper
{
    /// <summary>
    /// DES对称加密算法
    /// </summary>
    public class DESHelper
    {
        #region 加解密字符串
        /// <summary>
        /// 使用DES加密算法加密字符串
        /// </summary>
        /// <param name="sourceString">源字符串</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="outformat">输出格式，默认Base64</param>
        /// <returns>加密后的字符串</returns>
        public static string DESEncryptString(string sourceString, string key, string iv, ByteArrayFormat outformat = ByteArrayFormat.Base64)
        {
            // The UTF-8 encoding here must match the UTF-8 decoding in DESDecryptString, or
            // non-ASCII text will not round-trip.
            byte[] b = Encoding.UTF8.GetBytes(sourceString);
            byte[] encd = DESEncrypt(b, key, iv);
            // The outformat chosen here must be passed as informat when decrypting, because the
            // Base64 and hex forms of the same bytes cannot be swapped for each other.
            return PublicOperation.ConvertByteArrayToString(encd, outformat);
        }

        /// <summary>
        /// 使用DES加密算法解密字符串
        /// </summary>
        /// <param name="encryptedString">已加密字符串</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="informat">传入格式，默认Base64</param>
        /// <returns>解密后的字符串</returns>
        public static string DESDecryptString(string encryptedString, string key, string iv, ByteArrayFormat informat = ByteArrayFormat.Base64)
        {
            byte[] b = PublicOperation.ConvertStringToByteArray(encryptedString, informat);
            // A wrong key or IV usually makes DESDecrypt throw on the padding check before any
            // text is produced. If it does not throw, the bytes decode to meaningless text.
            return Encoding.UTF8.GetString(DESDecrypt(b, key, iv));
        }
        #endregion 加解密字符串

        #region 加密解密字节数组
        /// <summary>
        /// 使用DES加密算法加密字节数组
        /// </summary>
        /// <param name="source">原始字节数组</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <returns>加密后的字节数组</returns>
        public static byte[] DESEncrypt(byte[] source, string key, string iv)
        {
            //密钥
            byte[] bkey = CRCHelper.GetStringCRC64ByteArray(key) ;
            //向量
            byte[] biv = CRCHelper.GetStringCRC64ByteArray(iv) ;
                        
            // DES requires an 8-byte key and an 8-byte IV, so CreateEncryptor throws if the
            // converted strings have any other length. The provider defaults to CBC mode with
            // PKCS7 padding.
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, provider.CreateEncryptor(bkey, biv), CryptoStreamMode.Write))
                {
                    cStream.Write(source, 0, source.Length);
                    // FlushFinalBlock pads and writes the last block. PKCS7 always adds 1 to 8
                    // bytes, so a 5-byte input becomes 8 bytes of ciphertext and an 8-byte input
                    // becomes 16.
                    cStream.FlushFinalBlock();
                }
                // Disposing the CryptoStream also closes mStream, but ToArray still returns the
                // buffered bytes of a closed MemoryStream.
                return mStream.ToArray();
            }
        }

        /// <summary>
        /// 使用DES加密算法解密字节数组
        /// </summary>
        /// <param name="encrypted">已加密字节数组</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <returns>解密后的字节数组</returns>
        public static byte[] DESDecrypt(byte[] encrypted, string key, string iv)
        {
            //密钥
            byte[] bkey = CRCHelper.GetStringCRC64ByteArray(key) ;
            //向量
            byte[] biv = CRCHelper.GetStringCRC64ByteArray(iv);

            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();

            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, provider.CreateDecryptor(bkey, biv), CryptoStreamMode.Write))
                {
                    cStream.Write(encrypted, 0, encrypted.Length);
                    // Here FlushFinalBlock checks and strips the padding. Ciphertext whose length
                    // is not a multiple of 8, or whose padding is malformed, raises a
                    // CryptographicException.
                    cStream.FlushFinalBlock();
                }
                return mStream.ToArray();
            }
        }
        #endregion 加密解密字节数组

        #region 加解密字符串
        /// <summary>
        /// 使用3DES加密算法加密字符串
        /// </summary>
        /// <param name="sourceString">源字符串</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="outformat">输出格式，默认Base64</param>
        /// <returns>加密后的字符串</returns>
        public static string ThreeDESEncryptString(string sourceString, string key, string iv, ByteArrayFormat outformat = ByteArrayFormat.Base64)
        {
            byte[] b = Encoding.UTF8.GetBytes(sourceString);
            byte[] encd = ThreeDESEncrypt(b, key, iv);
            return PublicOperation.ConvertByteArrayToString(encd, outformat);
        }

        /// <summary>
        /// 使用3DES加密算法解密字符串
        /// </summary>
        /// <param name="encryptedString">已加密字符串</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <param name="informat">传入格式，默认Base64</param>
        /// <returns>解密后的字符串</returns>
        public static string ThreeDESDecryptString(string encryptedString, string key, string iv, ByteArrayFormat informat = ByteArrayFormat.Base64)
        {
            byte[] b = PublicOperation.ConvertStringToByteArray(encryptedString, informat);
            return Encoding.UTF8.GetString(ThreeDESDecrypt(b, key, iv));
        }
        #endregion 加解密字符串

        #region 加密解密字节数组
        /// <summary>
        /// 使用3DES加密算法加密字节数组
        /// </summary>
        /// <param name="source">原始字节数组</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <returns>加密后的字节数组</returns>
        public static byte[] ThreeDESEncrypt(byte[] source, string key, string iv)
        {
            // Each pass pads again, so the output grows by up to 8 bytes per pass: a 5-byte input
            // becomes 8 bytes, then 16, then 24.
            byte[] encd = DESEncrypt(source, key, iv);
            encd = DESEncrypt(encd, key, iv);
            encd = DESEncrypt(encd, key, iv);
            return encd;
        }

        /// <summary>
        /// 使用3DES加密算法解密字节数组
        /// </summary>
        /// <param name="encrypted">已加密字节数组</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">向量</param>
        /// <returns>解密后的字节数组</returns>
        public static byte[] ThreeDESDecrypt(byte[] encrypted, string key, string iv)
        {
            // All three layers use the same key and IV, so three DESDecrypt passes remove them
            // from the outside in. A 24-byte ThreeDES result shrinks to 16 bytes, then 8, then the
            // original bytes.
            byte[] decd = DESDecrypt(encrypted, key, iv);
            decd = DESDecrypt(decd, key, iv);
            decd = DESDecrypt(decd, key, iv);
            return decd;
        }
        #endregion 加解密字节数组
    }
}
