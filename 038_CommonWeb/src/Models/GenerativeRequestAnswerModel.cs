using Newtonsoft.Json;

namespace Common.Web.Models
{
    /// <summary>
    /// The generation server's receipt: the request id and the token that fetches its result.
    /// </summary>
    public class GenerativeRequestAnswerModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("jwt")]
        public string JwtToken { get; set; }
    }
}
