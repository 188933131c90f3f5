/*
 * Converts a Dictionary to bytes or a Base64 string and back. Each key and value is serialized on
 * its own into a DictionaryMock pair, and the list of pairs is then serialized with
 * BinarySerializeHelper. SerializeDictionary pairs with DeSerializeDictionary, and the string
 * methods only add Base64 on top of the same bytes. Null maps to null, and an empty dictionary
 * maps to an empty array or empty string; both empty forms read back as an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENSANOR.PublicOperation.SerializeHelper
{
    public class DictionarySerializeHelper
    {
        #region 还原 ByteArray - Dictionary

        public static Dictionary<TK, TV> DeSerializeDictionary<TK, TV>(byte[] Source)
        {
            if (Source == null) return null;
            if (Source.LongCount() == 0) return new Dictionary<TK, TV>();
            // The pair list is read first, and then each key and value is deserialized to TK and
            // TV separately, so those types must match the ones used when serializing.
            List<DictionaryMock> list = BinarySerializeHelper.BinaryDeserialize<List<DictionaryMock>>(Source);
            if (list.Count == 0) return new Dictionary<TK, TV>();
            Dictionary<TK, TV> dic = new Dictionary<TK, TV>();
            foreach (DictionaryMock item in list)
            {
                TK key = BinarySerializeHelper.BinaryDeserialize<TK>(item.Key);
                TV value = BinarySerializeHelper.BinaryDeserialize<TV>(item.Value);
                // Add throws ArgumentException if two pairs deserialize to equal keys, so such
                // input fails rather than keeping one of the values.
                dic.Add(key, value);
            }
            return dic;
        }
        #endregion

        #region 序列化Dictionary - ByteArray
        public static byte[] SerializeDictionary<TK, TV>(Dictionary<TK, TV> properties)
        {
            if (properties == null) return null;
            // An empty dictionary gives a zero-length array instead of a serialized empty list,
            // and DeSerializeDictionary turns that back into an empty dictionary before any
            // deserialization.
            if (properties.Count == 0) return new byte[0];
            List<DictionaryMock> list = new List<DictionaryMock>();
            foreach (KeyValuePair<TK, TV> kv in properties)
            {
                DictionaryMock tmp = new DictionaryMock();
                tmp.Key = BinarySerializeHelper.BinarySerialize(kv.Key);
                tmp.Value = BinarySerializeHelper.BinarySerialize(kv.Value);
                list.Add(tmp);
            }
            return BinarySerializeHelper.BinarySerialize(list);
        }
        #endregion

        #region 还原 Base64String - Dictionary

        public static Dictionary<TK, TV> StringDeSerializeDictionary<TK, TV>(string SourceStr)
        {
            if (SourceStr == null) return null;
            if (SourceStr.Length == 0) return new Dictionary<TK, TV>();
            // FromBase64String throws FormatException on text that is not valid Base64.
            byte[] Source = Convert.FromBase64String(SourceStr);
            List<DictionaryMock> list = BinarySerializeHelper.BinaryDeserialize<List<DictionaryMock>>(Source);
            if (list.Count == 0) return new Dictionary<TK, TV>();
            Dictionary<TK, TV> dic = new Dictionary<TK, TV>();
            foreach (DictionaryMock item in list)
            {
                TK key = BinarySerializeHelper.BinaryDeserialize<TK>(item.Key);
                TV value = BinarySerializeHelper.BinaryDeserialize<TV>(item.Value);
                dic.Add(key, value);
            }
            return dic;
        }
        #endregion

        #region 序列化Dictionary - Base64String
        public static string StringSerializeDictionary<TK, TV>(Dictionary<TK, TV> properties)
        {
            if (properties == null) return null;
            if (properties.Count == 0) return "";
            List<DictionaryMock> list = new List<DictionaryMock>();
            foreach (KeyValuePair<TK, TV> kv in properties)
            {
                DictionaryMock tmp = new DictionaryMock();
                tmp.Key = BinarySerializeHelper.BinarySerialize(kv.Key);
                tmp.Value = BinarySerializeHelper.BinarySerialize(kv.Value);
                list.Add(tmp);
            }
            byte[] databytes = BinarySerializeHelper.BinarySerialize(list);
            return Convert.ToBase64String(databytes);
        }
        #endregion
    }

    /// <summary>
    /// Holds one entry's key and value as separately serialized bytes, so the outer list can be
    /// serialized without knowing TK or TV.
    /// </summary>
    [Serializable]
    class DictionaryMock
    {
        [System.Runtime.Serialization.DataMember]
        public byte[] Key { get; set; }

        [System.Runtime.Serialization.DataMember]
        public byte[] Value { get; set; }
    }
}
