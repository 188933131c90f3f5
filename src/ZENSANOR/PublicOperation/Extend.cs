using System.IO;

namespace ZENSANOR.PublicOperation
{
    public static class Extend
    {
        /// <summary>
        /// 合并路径，path2 以分隔符开头时仍接在 path1 之后
        /// </summary>
        /// <param name="path1">根路径</param>
        /// <param name="path2">相对路径</param>
        /// <returns>合并后的路径</returns>
        public static string PathCombine(string path1, string path2)
        {
            return Path.Combine(path1, path2.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }
    }
}
