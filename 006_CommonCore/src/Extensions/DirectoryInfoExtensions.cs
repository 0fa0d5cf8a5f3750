using System.Collections.Generic;
using System.IO;

namespace Common.Core.Extensions
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Files of the folder and of all its subfolders.
        /// </summary>
        public static IEnumerable<FileInfo> GetAllFiles(this DirectoryInfo directory)
        {
            return directory.EnumerateFiles("*", SearchOption.AllDirectories);
        }
    }
}
