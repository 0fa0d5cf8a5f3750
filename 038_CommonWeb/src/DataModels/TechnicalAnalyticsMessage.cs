/*
 * Pairs an event name with an arbitrary payload serialized under obj.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class TechnicalAnalyticsMessage
{
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }

    [JsonProperty(PropertyName = "obj")]
    public object Data { get; set; }
}
