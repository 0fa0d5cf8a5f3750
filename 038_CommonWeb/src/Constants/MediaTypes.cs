/*
 * MIME type strings for JSON and URL-encoded form request bodies.
 */
namespace Common.Web.Constants
{
    public static class MediaTypes
    {
        public const string Json = "application/json";
        public const string FormUrlEncoded = "application/x-www-form-urlencoded";
    }
}
