/*
 * Orders resource files in two groups. Files whose parent directory is not named _folderName come
 * first, sorted by name with the invariant culture. Files whose parent directory has that name, or
 * that have no directory, follow, sorted by creation time with the oldest first.
 */
namespace Common.Core.Storages.Files
{
    public class ResourceComparer : IComparer<FileInfo>
    {
        private readonly string _folderName;

        public ResourceComparer(string folderName)
        {
            _folderName = folderName;
        }

        public int Compare(FileInfo? x, FileInfo? y)
        {
            // Any null file or null name makes the result -1, whichever argument it is.
            if (x == null || x.Name == null || y == null || y.Name == null)
                return -1;

            bool result = IsCompareByName(x);
            bool isYCompareByName = IsCompareByName(y);

            int compareResult;
            if (result && isYCompareByName)
            {
                compareResult = CompareByName(x, y);
            }
            else if (!result && !isYCompareByName)
            {
                compareResult = CompareByTime(x, y);
            }
            else if (result && !isYCompareByName)
            {
                // For example, with _folderName "Presets", x in Extra and y in Presets gives -1,
                // so x sorts before y.
                compareResult = -1;
            }
            else
            {
                compareResult = 1;
            }

            return compareResult;
        }

        private int CompareByTime(FileInfo x, FileInfo y)
        {
            return x.CreationTime.CompareTo(y.CreationTime);
        }

        private static int CompareByName(FileInfo x, FileInfo y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
        }

        private bool IsCompareByName(FileInfo fileInfo)
        {
            // Only the immediate parent's name is checked, so a file in Presets\Sub still sorts by
            // name.
            return fileInfo.Directory != null && fileInfo.Directory.Name != _folderName;
        }
    }
}
