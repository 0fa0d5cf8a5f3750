/*
 * Maps one dynamic banner from snake_case JSON keys. campaign_id and link_type are nullable, so a
 * missing or null value stays null instead of becoming 0 or a default LinkType.
 */
using Common.Web.Enums;
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class DynamicBannerData
{
    [JsonProperty("img")]
    public string ImageUrl { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("subtitle")]
    public string Subtitle { get; set; }

    [JsonProperty("cta")]
    public string Cta { get; set; }

    [JsonProperty("link")]
    public string Link { get; set; }

    [JsonProperty("banner_name")]
    public string BannerName { get; set; }

    [JsonProperty("segment_name")]
    public string SegmentName { get; set; }

    [JsonProperty("campaign_id")]
    public int? CampaignId { get; set; }

    [JsonProperty("link_type")]
    public LinkType? LinkType { get; set; }
}
