/*
 * Holds the Android package name sent in the short-link request body.
 */
using Newtonsoft.Json;

namespace Common.Sharing.Models.Devices
{
    public class AndroidInfo
    {
        [JsonProperty("androidPackageName")]
        public string AndroidPackageName { get; set; }
    }
}
