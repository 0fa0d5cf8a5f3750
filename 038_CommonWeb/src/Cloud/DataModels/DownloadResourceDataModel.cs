using System.IO;

namespace Common.Web.Cloud.DataModels;

/// <summary>
/// A resource file of a downloaded image; equal when all fields are equal.
/// </summary>
public record DownloadResourceDataModel
{
    public string CloudId { get; set; }

    public string FileName { get; set; }

    public string DownloadDestinationPath { get; set; }

    public bool Exists()
    {
        return File.Exists(Path.Combine(DownloadDestinationPath ?? string.Empty, FileName ?? string.Empty));
    }
}
