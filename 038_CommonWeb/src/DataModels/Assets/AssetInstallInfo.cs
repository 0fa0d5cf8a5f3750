using Newtonsoft.Json;

namespace Common.Web.DataModels.Assets;

/// <summary>
/// A shop request to install an asset: its id, where to download it, and its type and page as
/// the shop names them.
/// </summary>
public class AssetInstallInfo
{
	[JsonProperty(@"id")]
	public string Id { get; set; }

	[JsonProperty(@"url")]
	public string Url { get; set; }

	[JsonProperty(@"type")]
	public string Type { get; set; }

	[JsonProperty(@"page")]
	public string Page { get; set; }
}
