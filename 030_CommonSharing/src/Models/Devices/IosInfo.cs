/*
 * Holds the iOS bundle id and App Store id sent in the short-link request body.
 */
using Newtonsoft.Json;

namespace Common.Sharing.Models.Devices
{
    public class IosInfo
    {
        [JsonProperty("iosBundleId")]
        public string IosBundleId { get; set; }

        [JsonProperty("iosAppStoreId")]
        public string IosAppStoreId { get; set; }
    }
}
