using System.IO;

namespace Common.Core.Extensions
{
    public static class FileInfoExtensions
    {
        /// <summary>
        /// The extension with its dot, in lower case (".jpg").
        /// </summary>
        public static string GetExtension(this FileInfo file)
        {
            return file.Extension.ToLowerInvariant();
        }
    }
}
