namespace Common.Web.Models
{
    /// <summary>
    /// The body of a photo restoration request, serialised with System.Text.Json.
    /// </summary>
    public class PhotoRestorationRequest
    {
    }
}
