/*
 * Round-trips objects through BinaryFormatter and an in-memory stream. One method turns an object
 * into a byte array, and the other reads such an array back and casts it to the requested type.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZENSANOR.PublicOperation.SerializeHelper
{
    public class BinarySerializeHelper
    {
        /// <summary>
        /// 将对象二进制序列化为字节数组
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns>序列化后的字节数组</returns>
        public static byte[] BinarySerialize(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 将字节数组二进制反序列化为对象
        /// </summary>
        /// <param name="data">序列化后的字节数组</param>
        /// <returns>还原的对象</returns>
        public static T BinaryDeserialize<T>(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The cast throws InvalidCastException when the stored object is not a T.
                return (T)formatter.Deserialize(ms);
            }
        }
    }
}
