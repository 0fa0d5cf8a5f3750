using System.IO;
using System.Runtime.InteropServices;
using Common.Core.Helpers.FileOperation;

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

        /// <summary>
        /// Sends the file to the recycle bin without asking; false when the shell refuses or the
        /// user cancels.
        /// </summary>
        public static bool MoveToRecycleBin(string path)
        {
            var fileOp = new ShFileOpStruct
            {
                wFunc = FileOperationType.FO_DELETE,
                pFrom = path + "\0\0",
                fFlags = FileOperationFlags.FOF_ALLOWUNDO | FileOperationFlags.FOF_NOCONFIRMATION | FileOperationFlags.FOF_WANTNUKEWARNING
            };

            return SHFileOperation(ref fileOp) == 0 && !fileOp.fAnyOperationsAborted;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHFileOperation(ref ShFileOpStruct fileOp);
    }
}
