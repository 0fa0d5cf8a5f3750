using System.Text.Json.Serialization;

namespace Common.Web.Cloud.DataModels;

/// <summary>
/// Response of the Printing API (<c>POST custom/printing/upload-url</c>): the upload link for the image
/// and the image identifier.
/// </summary>
public class PrintingUploadUrlResponse
{
    /// <summary>Upload link (PUT) of the image, valid for <see cref="ExpiresIn"/> seconds.</summary>
    [JsonPropertyName("upload_url")]
    public string? UploadUrl { get; set; }

    /// <summary>Image identifier.</summary>
    [JsonPropertyName("image_id")]
    public string? ImageId { get; set; }

    /// <summary>MIME type that must be sent with the image upload.</summary>
    [JsonPropertyName("mime_type")]
    public string? MimeType { get; set; }

    /// <summary>Link lifetime in seconds.</summary>
    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }

    /// <summary>Maximum file size in bytes allowed by the upload link.</summary>
    [JsonPropertyName("max_bytes")]
    public long MaxBytes { get; set; }

    /// <summary>Customer identifier.</summary>
    [JsonPropertyName("customer_id")]
    public string? CustomerId { get; set; }
}
