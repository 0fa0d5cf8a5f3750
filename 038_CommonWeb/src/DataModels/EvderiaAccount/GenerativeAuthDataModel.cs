/*
 * Holds a JSON reply's "success" flag and optional "token" string, mapped by Newtonsoft.Json
 * attributes.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

public class GenerativeAuthDataModel
{
    [JsonProperty("success")]
    public bool IsSuccessful { get; set; }

    [JsonProperty("token")]
    public string? Token { get; set; }
}
