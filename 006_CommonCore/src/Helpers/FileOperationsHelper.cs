using System.IO;

namespace Common.Core.Helpers
{
    public static class FileOperationsHelper
    {
        public static bool IsFileExist(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// The path itself when no file is there, else the first free "name (n).ext" beside it.
        /// </summary>
        public static string NextAvailableFilePath(string path)
        {
            var directory = Path.GetDirectoryName(path) ?? string.Empty;
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            var candidate = path;
            for (int i = 1; File.Exists(candidate); i++)
            {
                candidate = Path.Combine(directory, $"{name} ({i}){extension}");
            }

            return candidate;
        }
    }
}
