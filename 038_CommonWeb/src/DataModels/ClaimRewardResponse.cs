/*
 * JSON reply to a reward claim: a success flag, a message, and a link read from
 * creative_library_link.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class ClaimRewardResponse
{
    [JsonProperty("success")]
    public bool Success { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("creative_library_link")]
    public string Link { get; set; }
}
