using System.IO.Abstractions;

using Common.Infrastructure.Logics.Loggers;

namespace Common.Files.FileSystem;

/// <summary>
/// A temporary folder that is deleted with its contents on disposal.
/// </summary>
public class DisposableDirectoryInfo : IDisposableDirectoryInfo
{
    public DisposableDirectoryInfo(IDirectoryInfo directoryInfo)
    {
        DirectoryInfo = directoryInfo;
    }

    public IDirectoryInfo DirectoryInfo { get; }

    public void Dispose()
    {
        try
        {
            DirectoryInfo.Refresh();
            if (DirectoryInfo.Exists)
                DirectoryInfo.Delete(true);
        }
        catch (Exception ex)
        {
            Log.Error(ex);
        }
    }
}
