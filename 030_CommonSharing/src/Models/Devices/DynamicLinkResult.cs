/*
 * Response of the short-link service; DeviceModel reads only ShortLink, which stays null when the
 * response lacks it.
 */
using Newtonsoft.Json;
using System;

namespace Common.Sharing.Models.Devices
{
    public class DynamicLinkResult
    {
        [JsonProperty("shortLink")]
        public Uri ShortLink { get; set; }

        [JsonProperty("previewLink")]
        public Uri PreviewLink { get; set; }
    }
}
