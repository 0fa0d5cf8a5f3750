using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Common.Web.Cloud.DataModels;

[SuppressMessage(@"Microsoft.Performance", @"CA1819:PropertiesShouldNotReturnArrays",
	Justification = @"Auto generated file")]
public class CloudAuthDataModel
{
    [JsonProperty(@"success")] public bool IsSuccessful { get; set; }

    [JsonProperty(@"token")] public string? Token { get; set; }

    /// <summary>
    ///     Token lifetime in seconds (relative to server time).
    /// </summary>
    [JsonProperty(@"expires_in")] public long? ExpiresIn { get; set; }

    /// <summary>
    ///     Absolute expiry time as Unix timestamp in seconds (UTC).
    /// </summary>
    [JsonProperty(@"expires_at")] public long? ExpiresAt { get; set; }
}
