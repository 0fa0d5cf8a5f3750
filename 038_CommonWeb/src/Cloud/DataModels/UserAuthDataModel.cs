using Newtonsoft.Json;

namespace Common.Web.Cloud.DataModels
{
    /// <summary>
    /// User`s authentification data.
    /// </summary>
    public class UserAuthDataModel
    {
        /// <summary>
        /// Success status of the authentification.
        /// </summary>
        [JsonProperty("success")]
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Suth token.
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Time in unix format to wait till expiration.
        /// </summary>
        [JsonProperty("expires_in")]
        public long? ExpiresIn { get; set; }

        /// <summary>
        /// Time in unix format when expires.
        /// </summary>
        [JsonProperty("expires_at")]
        public long? ExpiresAt { get; set; }
    }
}
