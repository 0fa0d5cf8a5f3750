using Newtonsoft.Json;

namespace Common.Web.DataModels.Assets;

/// <summary>
/// A marketplace asset the user has bought.
/// </summary>
public class AssetInfo
{
	[JsonProperty(@"id")]
	public string Id { get; set; }
}
