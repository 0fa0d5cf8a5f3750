namespace Common.Core.DataModels
{
    /// <summary>
    /// A resource file and the name of the folder it lies in (null when it has none).
    /// </summary>
    public class ResourceInfo
    {
        public ResourceInfo(string filePath, string folderName)
        {
            FilePath = filePath;
            FolderName = folderName;
        }

        public string FilePath { get; }
        public string FolderName { get; }
    }
}
