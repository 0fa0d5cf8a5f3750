using System.Text.Json.Serialization;

namespace Common.Web.Cloud.DataModels;

/// <summary>Request for an upload link for the image: <c>POST custom/printing/upload-url</c>.</summary>
public class PrintingUploadUrlRequest
{
    /// <summary>Original file name with extension (e.g. <c>photo.png</c>).</summary>
    [JsonPropertyName("filename")]
    public string? FileName { get; set; }

    /// <summary>MIME type of the image.</summary>
    [JsonPropertyName("mime_type")]
    public string? MimeType { get; set; }

    /// <summary>File size in bytes.</summary>
    [JsonPropertyName("size")]
    public long Size { get; set; }
}
