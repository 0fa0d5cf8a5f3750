/*
 * Maps a survey reply: a status string and one banner under result.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class SurveyResponse
{
    [JsonProperty(PropertyName = "status")]
    public string Status { get; set; }

    [JsonProperty(PropertyName = "result")]
    public SurveyBannerData Result { get; set; }
}
