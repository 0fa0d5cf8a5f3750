namespace Common.Web.Cloud.DataModels;

/// <summary>
/// Reports whether an image was downloaded.
/// </summary>
public record DownloadStatus(bool IsDownloaded, DownloadImageDataModel Image);
