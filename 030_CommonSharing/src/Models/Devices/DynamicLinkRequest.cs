/*
 * Top-level body of the short-link request; the constructor fixes its suffix option to SHORT, and
 * the property has no setter.
 */
using Newtonsoft.Json;

namespace Common.Sharing.Models.Devices
{
    public class DynamicLinkRequest
    {
        public DynamicLinkRequest()
        {
            Suffix = new Suffix
            {
                Option = "SHORT"
            };
        }

        [JsonProperty("dynamicLinkInfo")]
        public DynamicLinkInfo DynamicLinkInfo { get; set; }

        [JsonProperty("suffix")]
        public Suffix Suffix { get; }
    }
}
