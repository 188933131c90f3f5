using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace OfflineUpdater
{
    /// <summary>
    /// 刷新文件进度
    /// </summary>
    public delegate void RefreshFileProgress(int max, int value);

    /// <summary>
    /// 升级项
    /// </summary>
    [Serializable]
    public class UpdateItem
    {

        /// <summary>
        /// 显示名称
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// MD5
        /// </summary>
        [DataMember]
        public string MD5
        {
            get;
            set;
        }

        /// <summary>
        /// 完全路径
        /// </summary>
        [DataMember]
        public string Path
        {
            get;
            set;
        }

        /// <summary>
        /// 是文件
        /// </summary>
        [DataMember]
        public bool IsFile
        {
            get;
            set;
        }

        /// <summary>
        /// 源文件大小
        /// </summary>
        [DataMember]
        public long SourceSize
        {
            get;
            set;
        }

        /// <summary>
        /// 起始位置
        /// </summary>
        [DataMember]
        public long StartPosition
        {
            // Offset of this item's data in the package. Paired with CompressionSize, it marks
            // where this item's bytes start and how many there are.
            get;
            set;
        }

        /// <summary>
        /// 压缩后的大小
        /// </summary>
        [DataMember]
        public long CompressionSize
        {
            // Size of the stored bytes. It can differ from SourceSize when the package is
            // compressed, so keep both values.
            get;
            set;
        }

        /// <summary>
        /// All three timestamps are in UTC, so local time-zone shifts between build and install do
        /// not change them.
        /// </summary>
        [DataMember]
        public DateTime CreationTimeUtc { get; set; }

        [DataMember]
        public DateTime LastAccessTimeUtc { get; set; }

        [DataMember]
        public DateTime LastWriteTimeUtc { get; set; }

        /// <summary>
        /// 属性值
        /// Stores the attributes as a plain int so the value serializes as a number.
        /// </summary>
        [DataMember]
        public int FileSystemAttributeValue { get; set; }
    }
}
