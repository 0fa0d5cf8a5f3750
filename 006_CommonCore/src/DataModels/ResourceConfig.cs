/*
 * Resource description read from JSON, where each property binds to the key named in its attribute
 * rather than to its C# name.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Common.Core.DataModels
{
    public class ResourceConfig
    {
        [JsonPropertyName("tags")]
        public List<string> Tags { get; set; }

        [JsonPropertyName("identifier")]
        public string Identifier { get; set; }

        [JsonPropertyName("purchaseLink")]
        public string PurchaseLink { get; set; }

        [JsonPropertyName("marketplace_product_id")]
        public string MarketplaceProductId { get; set; }

        /// <summary>
        /// Bound to the JSON key promoVersion, not isPromo.
        /// </summary>
        [JsonPropertyName("promoVersion")]
        public bool IsPromo { get; set; }
    }
}
