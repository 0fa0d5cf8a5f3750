/*
 * Presign result holding the resource Id and the URI to upload to.
 */
namespace Common.Web.Cloud.DataModels
{
    public class ResourcePresignResponse
    {
        public string UploadUri { get; set; }
        public string Id { get; set; }
    }
}
