using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// The account server's answer; "success" in Status when the request was done.
/// </summary>
public class RestorationResponseDataModel
{
	[JsonProperty(@"status")]
	public string Status { get; set; }
}
