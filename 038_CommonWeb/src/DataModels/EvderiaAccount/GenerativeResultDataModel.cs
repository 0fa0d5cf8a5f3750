using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// One streamed answer of the generation server: the image data and its check flag, or a status.
/// </summary>
public class GenerativeResultDataModel
{
	[JsonProperty(@"data")]
	public string[] Data { get; set; }

	[JsonProperty(@"status")]
	public GenerativeStatusDataModel Status { get; set; }
}
