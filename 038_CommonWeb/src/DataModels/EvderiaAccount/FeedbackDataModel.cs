using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

/// <summary>
/// What the feedback page submits: the text, the feature it is about and the like mark.
/// </summary>
public class FeedbackDataModel
{
	[JsonProperty(@"feedback")]
	public string FeedbackText { get; set; }

	[JsonProperty(@"featureName")]
	public string FeatureName { get; set; }

	[JsonProperty(@"like")]
	public string Like { get; set; }
}
