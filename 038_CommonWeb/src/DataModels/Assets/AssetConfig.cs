using Newtonsoft.Json;

namespace Common.Web.DataModels.Assets;

/// <summary>
/// The config.json inside an asset archive.
/// </summary>
public class AssetConfig
{
	[JsonProperty(@"identifier")]
	public string Identifier { get; set; }

	[JsonProperty(@"type")]
	public string Type { get; set; }
}
