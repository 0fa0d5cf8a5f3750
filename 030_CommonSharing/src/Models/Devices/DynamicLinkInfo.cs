/*
 * Describes the link to shorten: the short link's domain prefix, the target link, and per-platform
 * app and fallback data, all serialized under camel-case names.
 */
using Newtonsoft.Json;
using System;

namespace Common.Sharing.Models.Devices
{
    public class DynamicLinkInfo
    {
        [JsonProperty("domainUriPrefix")]
        public Uri DomainUriPrefix { get; set; }

        [JsonProperty("link")]
        public Uri Link { get; set; }

        [JsonProperty("androidInfo")]
        public AndroidInfo AndroidInfo { get; set; }

        [JsonProperty("iosInfo")]
        public IosInfo IosInfo { get; set; }

        [JsonProperty("desktopInfo")]
        public DesktopInfo DesktopInfo { get; set; }
    }
}
