/*
 * Request fields for presigning a resource upload; DeletedAt stays null unless set.
 */
namespace Common.Web.Cloud.DataModels
{
    public class ResourcePresignRequest
    {
        public string FileName { get; set; }

        //IMAGE_EXT_ID_KEY
        public string ExtId { get; set; }
        public long? DeletedAt { get; set; }
    }
}
