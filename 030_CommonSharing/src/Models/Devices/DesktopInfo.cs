/*
 * Holds the desktop fallback address sent in the short-link request body.
 */
using Newtonsoft.Json;

namespace Common.Sharing.Models.Devices
{
    public class DesktopInfo
    {
        [JsonProperty("desktopFallbackLink")]
        public string DesktopFallbackLink { get; set; }
    }
}
