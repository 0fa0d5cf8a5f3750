using System.Text.Json.Serialization;

namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// Portfolio user data.
    /// </summary>
    public class PortfolioUser
    {
        /// <summary>
        /// Plain properties bind by the serializer's naming policy; only IsTrial has an explicit
        /// JSON name.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Unique User identifier used for portfolio requests.
        /// </summary>
        public string Id { get; set; }
        public string Prefix { get; set; }
        public string Country { get; set; }

        public string GeoRegion { get; set; }

        /// <summary>
        /// Nullable so a missing "trial" field stays distinct from false.
        /// </summary>
        [JsonPropertyName("trial")]
        public bool? IsTrial { get; set; }

        /// <summary>
        /// Null means the server sent no limit, which is not the same as zero.
        /// </summary>
        public long? StorageLimit { get; set; }

        public int? AlbumImagesLimit { get; set; }
    }
}
