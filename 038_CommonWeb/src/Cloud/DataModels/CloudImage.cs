using Newtonsoft.Json;

namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// One image stored in the cloud, as the image list returns it.
    /// </summary>
    public class CloudImage
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
