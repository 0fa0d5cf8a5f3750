using System.IO;
using System.Linq;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Makes preset names usable as file names by replacing forbidden characters with '_'.
    /// </summary>
    public static class NamingHelper
    {
        public static string ReplaceIllegalChartersInPresetName(string presetName)
        {
            return Replace(presetName, Path.GetInvalidFileNameChars());
        }

        /// <summary>
        /// Replaces the platform's invalid path characters and also '?' and ':'.
        /// </summary>
        public static string ReplaceIllegalChartersInPath(string pathName)
        {
            return Replace(pathName, Path.GetInvalidPathChars().Concat(new[] { '?', ':' }).ToArray());
        }

        private static string Replace(string name, char[] illegal)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            return new string(name.Select(c => illegal.Contains(c) ? '_' : c).ToArray());
        }
    }
}
