/*
 * Computes a 64-bit CRC over a string's UTF-8 bytes. It uses a byte-at-a-time lookup table that is
 * built once, when the class is first used, and returns the final value as eight bytes.
 */
using System;
using System.Text;

namespace ZENSANOR.PublicOperation.SecurityHelper
{
    /// <summary>
    /// CRC校验
    /// </summary>
    public class CRCHelper
    {
        //CRC-64 (ECMA-182 多项式，反射形式，与 xz 相同)
        private const ulong CRC64Polynomial = 0xC96C5795D7870F42;

        private static readonly ulong[] CRC64Table = CreateCRC64Table();

        /// <summary>
        /// Each entry is the remainder of one byte value after eight right shifts. The polynomial
        /// is XORed in whenever a 1 bit falls off the low end.
        /// </summary>
        private static ulong[] CreateCRC64Table()
        {
            ulong[] table = new ulong[256];
            for (ulong i = 0; i < 256; i++)
            {
                ulong crc = i;
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) == 1 ? (crc >> 1) ^ CRC64Polynomial : crc >> 1;
                }
                table[i] = crc;
            }
            return table;
        }

        /// <summary>
        /// 计算字符串（UTF8 编码）的 CRC64，返回其 8 个字节
        /// </summary>
        /// <param name="source">源字符串</param>
        /// <returns>CRC64 的 8 个字节</returns>
        public static byte[] GetStringCRC64ByteArray(string source)
        {
            ulong crc = ulong.MaxValue;
            foreach (byte b in Encoding.UTF8.GetBytes(source))
            {
                // The low byte of the running value, XORed with the input byte, picks the table
                // entry; the rest of the value shifts right by one byte.
                crc = CRC64Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            // The result is inverted and returned in the machine's byte order by BitConverter.
            return BitConverter.GetBytes(crc ^ ulong.MaxValue);
        }
    }
}
