/*
 * Converts objects to and from JSON text with JavaScriptSerializer, in a Type-based form and a
 * generic form, and offers each form with 3DES encryption through DESHelper. The encrypted
 * variants first build the plain JSON with the matching unencrypted method and then encrypt it as
 * Base64 text; decryption runs the same steps in reverse. Every call creates its own serializer,
 * so no state is shared.
 */
using System;
using ZENSANOR.PublicOperation.SecurityHelper;
using System.Web.Script.Serialization;
using System.Linq.Expressions;
using System.Reflection;

namespace ZENSANOR.PublicOperation.SerializeHelper
{
    public class JSONSerializeHelper
    {
        #region JSON序列化1
        /// <summary>
        /// 将对象序列化成JSON格式
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns></returns>
        public static string JSONSerializeObject(object obj)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // Raises the serializer's length limit to Int32.MaxValue, so that large objects don't
            // make Serialize throw for going over the default maximum.
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            return jsSerializer.Serialize(obj);
        }

        /// <summary>
        /// 将JSON序列化文本反序列化成对象
        /// </summary>
        /// <param name="type">究竟是什么类型</param>
        /// <param name="json">json数据包，字符串</param>
        /// <returns></returns>
        public static object JSONDeserializeObject(Type type, string json)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            Type jsSerType = jsSerializer.GetType();
            // Finds the one-parameter Deserialize(string) overload, which is the generic
            // Deserialize<T>, and closes it over the runtime type, because T can't be written in
            // code when the type is known only as a Type value.
            MethodInfo method = jsSerType.GetMethod("Deserialize", new Type[] { typeof(String) }).MakeGenericMethod(type);
            // Exceptions thrown during deserialization arrive wrapped in
            // TargetInvocationException, because the call is made through reflection.
            return method.Invoke(jsSerializer, new object[] { json });

        }
        #endregion

        #region JSON序列化2
        /// <summary>
        /// 将对象序列化成JSON格式
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns></returns>
        public static string JSONSerializeObjectWith3DES(object obj, string key, string iv)
        {
            string json = JSONSerializeObject(obj);
            // JSONDeserializeObjectWith3DES can read this text only when given the same key and
            // iv, along with ByteArrayFormat.Base64.
            string jsonChiper3DES = DESHelper.ThreeDESEncryptString(json, key, iv, ByteArrayFormat.Base64);
            return jsonChiper3DES;
        }

        /// <summary>
        /// 将JSON序列化文本反序列化成对象
        /// </summary>
        /// <param name="type">究竟是什么类型</param>
        /// <param name="json">json数据包，字符串</param>
        /// <returns></returns>
        public static object JSONDeserializeObjectWith3DES(Type type, string json, string key, string iv)
        {
            string jsonStr = DESHelper.ThreeDESDecryptString(json, key, iv, ByteArrayFormat.Base64);
            return JSONDeserializeObject(type, jsonStr);
        }
        #endregion

        #region JSON序列化3
        /// <summary>
        /// 将对象序列化成JSON格式
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns></returns>
        public static string JSONSerialize<T>(T obj)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            return jsSerializer.Serialize(obj);
        }

        /// <summary>
        /// 将JSON序列化文本反序列化成对象
        /// </summary>
        /// <param name="json">json数据包，字符串</param>
        /// <returns></returns>
        public static T JSONDeserialize<T>(string json)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            return jsSerializer.Deserialize<T>(json);
        }
        #endregion

        #region JSON序列化4
        /// <summary>
        /// 将对象序列化成JSON格式
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns></returns>
        public static string JSONSerializeWith3DES<T>(T obj, string key, string iv)
        {
            string json = JSONSerialize<T>(obj);
            string jsonChiper3DES = DESHelper.ThreeDESEncryptString(json, key, iv, ByteArrayFormat.Base64);
            return jsonChiper3DES;
        }

        /// <summary>
        /// 将JSON序列化文本反序列化成对象
        /// </summary>
        /// <param name="jsonChiper">json数据包，字符串</param>
        /// <returns></returns>
        public static T JSONDeserializeWith3DES<T>(string jsonChiper, string key, string iv)
        {
            // Decrypts with the same key, iv and Base64 format used by JSONSerializeWith3DES, then
            // parses the recovered JSON as T.
            string json = DESHelper.ThreeDESDecryptString(jsonChiper, key, iv, ByteArrayFormat.Base64);
            return JSONDeserialize<T>(json);
        }
        #endregion
    }
}
