/*
 * Maps a survey banner. The two cooldowns are whole days, and campaign_id is read as a string
 * here, not as a nullable int as in the dynamic banner.
 */
using Common.Web.Enums;
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class SurveyBannerData
{
    [JsonProperty(PropertyName = "campaign_id")]
    public string Id { get; set; }

    [JsonProperty(PropertyName = "title")]
    public string Title { get; set; }

    [JsonProperty(PropertyName = "cta")]
    public string ButtonText { get; set; }

    [JsonProperty(PropertyName = "link")]
    public string Url { get; set; }

    [JsonProperty(PropertyName = "cooldown_cta_days")]
    public int CooldownCtaDays { get; set; }

    [JsonProperty(PropertyName = "cooldown_close_days")]
    public int CooldownCloseDays { get; set; }
}
