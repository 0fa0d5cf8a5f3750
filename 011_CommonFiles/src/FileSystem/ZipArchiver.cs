/*
 * Extracts zip archives either into a fresh folder under the application's data path or into a
 * destination the caller gives. Each failure is logged and turned into a null return, so callers
 * must check for null. Extract treats the archive's first entry as the folder the contents land
 * in. It checks that this folder stays inside the destination, clears it, extracts, and returns
 * it.
 */
using System.IO.Abstractions;
using System.IO.Compression;

using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Files.FileSystem;

public interface IArchiver
{
    IDisposableDirectoryInfo ExtractToTempDirectory(string path);
    IDirectoryInfo Extract(string path, string destinationPath);
}

public interface IDisposableDirectoryInfo : IDisposable
{
    IDirectoryInfo DirectoryInfo { get; }
}

public class ZipArchiver : IArchiver
{
    private const string TempFolderName = "Temp_Zip_Folder";
    private readonly IFileSystem _fileSystem;
    private readonly string _tempFolderPath;
    
    public ZipArchiver(IFileSystem fileSystem, IPathsProvider pathsProvider)
    {
        var dataPath = pathsProvider.GetDataFolderPath();
        _tempFolderPath = Path.Combine(dataPath, TempFolderName);
        _fileSystem = fileSystem;
    }
    
    public IDisposableDirectoryInfo ExtractToTempDirectory(string zipFilePath)
    {
        try
        {
            // A new GUID subfolder per call keeps separate extractions from colliding.
            var tempFolder = Path.Combine(_tempFolderPath, Guid.NewGuid().ToString());
            
            ZipFile.ExtractToDirectory(zipFilePath, tempFolder);
            
            return new DisposableDirectoryInfo(_fileSystem.DirectoryInfo.New(tempFolder));
        }
        catch (Exception ex)
        {
            Log.Error(ex);
        }

        return null;
    }
    
    public IDirectoryInfo Extract(string zipFilePath, string destinationPath)
    {
        try
        {
            if(string.IsNullOrEmpty(destinationPath))
                return null;
            
            string tempDirectoryPath;
            using (var archive = ZipFile.OpenRead(zipFilePath))
            {
                // An empty archive makes First throw, which the catch turns into null.
                var firstEntryPath = archive.Entries.First().FullName;
                tempDirectoryPath = Path.Combine(destinationPath, firstEntryPath);
            }
            
            if (!IsInsideDirectory(tempDirectoryPath, destinationPath))
                throw new IOException("Archive entry is outside the destination directory: " + tempDirectoryPath);
            
            // Removed first because extracting over existing files throws an IOException.
            if(Directory.Exists(tempDirectoryPath))
                Directory.Delete(tempDirectoryPath, true);
            
            ZipFile.ExtractToDirectory(zipFilePath, destinationPath);
            return _fileSystem.DirectoryInfo.New(tempDirectoryPath);
        }
        catch (Exception ex)
        {
            Log.Error(ex);
        }

        return null;
    }
    
    private static bool IsInsideDirectory(string path, string directory)
    {
        var fullDirectory = Path.GetFullPath(directory);
        if (!Path.EndsInDirectorySeparator(fullDirectory))
            fullDirectory += Path.DirectorySeparatorChar;
        
        var fullPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
        // Example: directory /data/out becomes /data/out/, and path /data/out/pkg/ trims to
        // /data/out/pkg, which is longer and prefixed, so true. /data/out itself or /data/outside
        // give false.
        return fullPath.Length > fullDirectory.Length
               && fullPath.StartsWith(fullDirectory, StringComparison.Ordinal);
    }
}
