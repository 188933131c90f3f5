using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OfflineUpdater
{
    /// <summary>
    /// 升级包
    /// </summary>
    [Serializable]
    public class UpdatePackage
    {
        /// <summary>
        /// 升级窗口名称 比如：updater.exe  则表明升级以后 还需要运行updater.exe
        /// </summary>
        [DataMember]
        public string UpdaterFormName { get; set; }

        /// <summary>
        /// 升级提示
        /// </summary>
        [DataMember]
        public string UpdateRemark { get; set; }

        /// <summary>
        /// 升级项
        /// </summary>
        [DataMember]
        public List<UpdateItem> UpdateItems { get; set; }

        /// <summary>
        /// 是否进行压缩
        /// </summary>
        [DataMember]
        public bool IsFileCompression { get; set; }

        /// <summary>
        /// 在升级之前杀死进程
        /// </summary>
        [DataMember]
        public bool KillProcess { get; set; }

        /// <summary>
        /// 升级以前杀死此进程
        /// </summary>
        [DataMember]
        public string KillProcessName { get; set; }

        /// <summary>
        /// 是否是为64位程序升级
        /// </summary>
        [DataMember]
        public bool Is64Bit { get; set; }

        /// <summary>
        /// 是否加密
        /// </summary>
        [DataMember]
        public bool IsFileEncryption { get; set; }

        /// <summary>
        /// 自定义注册表信息
        /// </summary>
        [DataMember]
        public string CustomRegPath { get; set; }

        //----以下为可合并更新包自定义属性，存储64位文件的具体参数值，对应UpdateItems参数值----//
        
        /// <summary>
        /// 是否是可合并更新包
        /// </summary>
        [DataMember]
        public bool IsMergePackage { get; set; }

        /// <summary>
        /// 如果包是可合并包，该升级项对应64位程序升级项
        /// </summary>
        [DataMember]
        public List<UpdateItem> UpdateItems64 { get; set; }

        /// <summary>
        /// Binary deserialization of a [Serializable] type does not run this constructor, so the
        /// lists then come from the stream. Only new instances get these empty lists.
        /// </summary>
        public UpdatePackage()
        {
            // Both lists start empty rather than null, so callers can add items without a null
            // check.
            UpdateItems = new List<UpdateItem>();
            // This list is created even when IsMergePackage is false. Its entries correspond to
            // the entries in UpdateItems.
            UpdateItems64 = new List<UpdateItem>();
        }
    }
}
