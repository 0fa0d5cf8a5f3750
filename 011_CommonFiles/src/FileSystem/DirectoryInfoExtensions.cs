using System.IO.Abstractions;

namespace Common.Files.FileSystem;

public static class DirectoryInfoExtensions
{
    /// <summary>
    /// The file of that name directly in the directory; it need not exist.
    /// </summary>
    public static IFileInfo GetFile(this IDirectoryInfo directoryInfo, string fileName)
    {
        return directoryInfo.FileSystem.FileInfo.New(Path.Combine(directoryInfo.FullName, fileName));
    }
}
