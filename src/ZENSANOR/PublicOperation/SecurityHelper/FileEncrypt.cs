using System.IO;

namespace ZENSANOR.PublicOperation.SecurityHelper
{
    /// <summary>
    /// 文件加解密
    /// </summary>
    public class FileEncrypt
    {
        /// <summary>
        /// 使用DES算法解密文件（覆盖原文件）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="key">密钥</param>
        public static void DecryptFile(string filePath, string key)
        {
            byte[] decd = DESHelper.DESDecrypt(File.ReadAllBytes(filePath), key, key);
            File.WriteAllBytes(filePath, decd);
        }
    }
}
