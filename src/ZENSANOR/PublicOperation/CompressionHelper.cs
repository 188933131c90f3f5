/*
 * Compresses and decompresses data in GZip format, either file to file through a 1024-byte buffer
 * or wholly in memory for byte arrays. Each method opens its own streams and closes them before
 * returning, so no state is shared and the calls need no set order. Data from a compress method
 * can be read back by the matching decompress method, since both sides use GZipStream.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace ZENSANOR.PublicOperation
{
    public class CompressionHelper
    {
        public static void GZipCompressFile(string input, string output)
        {
            using (FileStream originalFileStream = new FileStream(input, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream compressedFileStream = new FileStream(output, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                // leaveOpen is true, so closing compressionStream below writes its final block and
                // trailer into the file without closing the file stream, which is closed
                // afterwards.
                GZipStream compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress, true);
                byte[] barray = new byte[1024];
                int count = 0;
                do
                {
                    // The last pass reads 0 bytes and writes none, which ends the loop once the
                    // input file is used up.
                    count = originalFileStream.Read(barray, 0, barray.Length);
                    compressionStream.Write(barray, 0, count);
                }
                while (count > 0);
                originalFileStream.Close();
                compressionStream.Flush();
                compressedFileStream.Flush();
                compressionStream.Close();
                compressedFileStream.Close();
            }
        }

        public static void GZipDecompressFile(string input, string output)
        {
            using (FileStream compressedFileStream = new FileStream(input, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (FileStream decompressedFileStream = new FileStream(output, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                GZipStream decompressionStream = new GZipStream(compressedFileStream, CompressionMode.Decompress, true);
                byte[] barray = new byte[1024];
                int count = 0;
                do
                {
                    // Read returns decompressed bytes, whose count can differ from the compressed
                    // bytes consumed; 0 means the GZip data has ended.
                    count = decompressionStream.Read(barray, 0, barray.Length);
                    decompressedFileStream.Write(barray, 0, count);
                }
                while (count > 0);

                decompressionStream.Flush();
                decompressedFileStream.Flush();
                decompressedFileStream.Close();
                compressedFileStream.Close();
                decompressionStream.Close();
            }
        }


        /// <summary>
        /// 用 GZip 压缩二进制数据
        /// </summary>
        /// <param name="data">要压缩的二进制数据</param>
        /// <returns>压缩后的二进制数据</returns>
        public static byte[] GZipCompressByteArray(byte[] data)
        {
            MemoryStream mStream = new MemoryStream();
            GZipStream zipStream = new GZipStream(mStream, CompressionMode.Compress);
            // data must not be null, because its Length is read directly.
            zipStream.Write(data, 0, data.Length);
            // Closing the GZipStream writes the final block and trailer and also closes mStream;
            // ToArray still returns the whole contents of a closed MemoryStream.
            zipStream.Close();
            return mStream.ToArray();
        }

        /// <summary>
        /// 用 GZip 解压二进制数据
        /// </summary>
        /// <param name="data">要解压的二进制数据</param>
        /// <returns>解压后的二进制数据</returns>
        public static byte[] GZipDecompressByteArray(byte[] data)
        {
            MemoryStream outBuffer = new MemoryStream();
            GZipStream zipStream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);

            // Copies in 40960-byte blocks until Read returns 0, so the decompressed length need
            // not be known in advance.
            byte[] block = new byte[40960];
            int bytesRead;
            while ((bytesRead = zipStream.Read(block, 0, block.Length)) != 0)
            {
                outBuffer.Write(block, 0, bytesRead);
            }
            zipStream.Close();
            return outBuffer.ToArray();
        }
    }
}
