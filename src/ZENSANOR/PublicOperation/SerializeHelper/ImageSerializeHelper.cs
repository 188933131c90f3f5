/*
 * Turns an Image into bytes in its own encoding, or into PNG when that encoding is not one of the
 * five formats checked, and turns bytes back into an Image. The Base64 string versions are built
 * on the byte methods.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZENSANOR.PublicOperation.SerializeHelper
{
    public static class ImageSerializeHelper
    {
        public static byte[] ImageToBytes(Image image)
        {
            ImageFormat format = image.RawFormat;
            using (MemoryStream ms = new MemoryStream())
            {
                // Formats are compared by Guid; an image built in memory, or one in another format
                // such as TIFF, falls through to the PNG branch.
                if (format.Guid == ImageFormat.Jpeg.Guid)
                {
                    image.Save(ms, ImageFormat.Jpeg);
                }
                else if (format.Guid == ImageFormat.Png.Guid)
                {
                    image.Save(ms, ImageFormat.Png);
                }
                else if (format.Guid == ImageFormat.Bmp.Guid)
                {
                    image.Save(ms, ImageFormat.Bmp);
                }
                else if (format.Guid == ImageFormat.Gif.Guid)
                {
                    image.Save(ms, ImageFormat.Gif);
                }
                else if (format.Guid == ImageFormat.Icon.Guid)
                {
                    image.Save(ms, ImageFormat.Icon);
                }
                else
                {
                    image.Save(ms, ImageFormat.Png);
                }
                byte[] buffer = new byte[ms.Length];
                //Image.Save()会改变MemoryStream的Position，需要重新Seek到Begin
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        public static Image BytesToImage(byte[] buffer)
        {
            // The stream is left open because GDI+ needs the source stream for as long as an Image
            // loaded with FromStream is in use.
            MemoryStream ms = new MemoryStream(buffer);
            Image image = Image.FromStream(ms);

            return image;

        }

        public static string ImgToBase64(Image bmp)
        {
            // Text from ImgToBase64 can be passed to Base64ToImg to get the image back.
            return Convert.ToBase64String(ImageToBytes(bmp));
        }

        public static Image Base64ToImg(string Base64String)
        {
            return BytesToImage(Convert.FromBase64String(Base64String));
        }
    }
}
