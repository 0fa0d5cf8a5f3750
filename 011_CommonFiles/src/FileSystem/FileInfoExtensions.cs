/*
 * Adds IFileInfo extensions that move a file or read its text. Each one catches exceptions, logs
 * them, and reports failure as false or an empty string. Callers therefore can't tell an empty
 * file from a failed read.
 */
using System.IO.Abstractions;

using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Files.FileSystem;

public static class FileInfoExtensions
{
    public static bool TryMoveTo(this IFileInfo fileInfo, IDirectoryInfo targetDir)
    {
        var destinationFile = Path.Combine(targetDir.FullName, fileInfo.Name);
        try
        {
            fileInfo.MoveTo(destinationFile);
        }
        catch (Exception ex)
        {
            Log.Error(ex);
        }

        // After a successful MoveTo the info object reports the new path, so this comparison is
        // true only when the move happened. A caught failure leaves the old path and gives false.
        return fileInfo.FullName == destinationFile;
    }
    
    public static async Task<string> ReadAllTextAsync(this IFileInfo fileInfo)
    {
        try
        {
            await using var stream = fileInfo.OpenRead();
            using var reader = new StreamReader(stream);
            return await reader.ReadToEndAsync().FreeContext();
        }
        catch (Exception ex)
        {
            Log.Error("Failed to read file: " + fileInfo.FullName, ex);
            return string.Empty;
        }
    }
    
    public static string ReadAllText(this IFileInfo fileInfo)
    {
        if (fileInfo is null)
        {
            Log.Error("Failed to read file: fileInfo is null");
            return string.Empty;
        }
        
        try
        {
            // A missing file returns empty without logging; the async version instead logs the
            // failure thrown by OpenRead.
            if (!fileInfo.Exists)
                return string.Empty;

            using var stream = fileInfo.OpenRead();
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
        catch (Exception ex)
        {
            Log.Error("Failed to read file: " + fileInfo.FullName, ex);
            return string.Empty;
        }
    }
}
