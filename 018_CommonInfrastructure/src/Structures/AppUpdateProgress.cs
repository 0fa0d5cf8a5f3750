namespace Common.Infrastructure.Structures
{
    /// <summary>
    /// How far an application update download has got, from 0 to 1.
    /// </summary>
    public readonly record struct AppUpdateProgress(double DownloadProgress);
}
