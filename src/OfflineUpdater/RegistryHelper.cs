/*
 * Static helpers that read, write, delete and test registry entries under a given root key. Each
 * call opens its subkey afresh and closes it before returning.
 */
using Microsoft.Win32;

namespace OfflineUpdater
{
    public class RegistryHelper
    {
        /// <summary>
        /// 读表键值
        /// </summary>
        /// <param name="root">根键</param>
        /// <param name="subkey">子键</param>
        /// <param name="name">名称</param>
        public static string GetRegistryData(RegistryKey root,string subkey,string name)
        {
           
            string value = "";
            // Opened read-only. The result is an empty string when the subkey or the value is
            // missing. Otherwise it is the value's ToString.
            RegistryKey rsub = root.OpenSubKey(subkey); 
            if (rsub != null)
            {
                object data = rsub.GetValue(name);
                if (data != null)
                    value = data.ToString();
                rsub.Close();
            }
            return value;
        }

        /// <summary>
        /// 设表键值
        /// </summary>
        /// <param name="root">根键</param>
        /// <param name="subkey">子键</param>
        /// <param name="name">名称</param>
        /// <param name="value">值</param>
        public static void SetRegistryData(RegistryKey root, string subkey, string name,string value)
        {
          
            // CreateSubKey opens the subkey writable, or creates it if missing, before the value
            // is set.
            RegistryKey rsub = root.CreateSubKey(subkey);
            rsub.SetValue(name, value);
            rsub.Close();
        }

        /// <summary>
        /// 删表键值
        /// </summary>
        /// <param name="root">根键</param>
        /// <param name="subkey">子键</param>
        /// <param name="name">名称</param>
        public static void DeleteRegist(RegistryKey root, string subkey, string name)
        {
            string[] rs;
            // Opened writable. Despite the parameter name, this deletes a child subkey tree whose
            // name matches exactly, not a value. It does nothing if the subkey is missing.
            RegistryKey rsub = root.OpenSubKey(subkey, true);
            if (rsub == null) return;
            rs = rsub.GetSubKeyNames();
            foreach (string s in rs)
            {
                if (s == name) rsub.DeleteSubKeyTree(name);
            }
            rsub.Close();
        }


        /// <summary>
        /// 表项是否存在
        /// </summary>
        /// <param name="root">根键</param>
        /// <param name="subkey">子键</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static bool IsRegistryExist(RegistryKey root, string subkey, string name)
        {
            // Returns true only when the subkey opens and the named value exists. The using block
            // disposes the key on both paths.
            using (RegistryKey rsub = root.OpenSubKey(subkey))
            {
                if (rsub != null && rsub.GetValue(name) != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }
    }
}
