/*
 * Wraps a banner reply whose result may be one object or an array, picked through
 * SingleOrArrayConverter; Status never goes through JSON.
 */
using Newtonsoft.Json;
using System.Net;

namespace Common.Web.DataModels;

public class DynamicBannerResponse
{
    [JsonIgnore]
    public HttpStatusCode Status { get; set; }

    [JsonProperty("result")]
    [JsonConverter(typeof(SingleOrArrayConverter<DynamicBannerData>))]
    public DynamicBannerData Result { get; set; } = new DynamicBannerData();
}
