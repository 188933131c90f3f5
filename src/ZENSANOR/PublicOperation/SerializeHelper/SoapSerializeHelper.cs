/*
 * Serializes objects to SOAP XML text with SoapFormatter and back, either as strings or through
 * files. The string methods convert between the formatter's bytes and text with an Encoding
 * supplied by the caller, so reading must use the same Encoding that was used for writing.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;

namespace ZENSANOR.PublicOperation.SerializeHelper
{
    public class SoapSerializeHelper
    {
        public static string SoapSerialize<T>(T value, Encoding endcodingType)
        {
            if (value == null)
                return null;
            string data;
            using (Stream ms = new MemoryStream())
            {
                try
                {
                    SoapFormatter soapSerializer = new SoapFormatter();
                    soapSerializer.Serialize(ms, value);
                }
                catch
                {
                    throw;
                }
                // Rewinds after serializing so that the whole stream, from its start, is copied
                // into datas before decoding.
                ms.Position = 0;
                byte[] datas = new byte[ms.Length];
                ms.Read(datas, 0, (int)ms.Length);
                data = endcodingType.GetString(datas, 0, datas.Length);
            }
            return data;
        }

        public static T SoapDeserialize<T>(string imput, Encoding encodingType)
        {
            using (StringReader sr = new StringReader(imput))
            {
                // The text is encoded back to bytes with encodingType; an Encoding different from
                // the one used in SoapSerialize can change the bytes and make deserialization
                // fail.
                byte[] datas = encodingType.GetBytes(imput);
                Stream ms = new MemoryStream(datas);
                try
                {
                    SoapFormatter binFmt = new SoapFormatter();
                    return (T)binFmt.Deserialize(ms);
                }
                catch
                {
                    throw;
                }
            }
        }

        public static bool FileSoapSerialize<T>(T value, Encoding endcodingType, string filePath)
        {
            string imput = SoapSerialize(value, endcodingType);
            using (StreamWriter sw = new StreamWriter(filePath, false, endcodingType))
            {
                sw.WriteLine(imput);
                sw.Flush();
            }
            return true;
        }

        public static T FileSoapDeserialize<T>(string filePath, Encoding encodingType)
        {
            // A missing file returns default(T), which is null for reference types, instead of
            // throwing.
            if (!File.Exists(filePath))
                return default(T);
            using (StreamReader sw = new StreamReader(filePath, encodingType))
            {
                return SoapDeserialize<T>(sw.ReadToEnd(), encodingType);
            }
        }
    }
}
