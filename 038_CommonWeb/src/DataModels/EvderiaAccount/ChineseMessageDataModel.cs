/*
 * Carries two device counts from the activation message: how many devices are left and the maximum
 * allowed.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

public class ChineseMessageDataModel
{
    [JsonProperty(PropertyName = "left")]
    public int DeviceLeft { get; set; }

    [JsonProperty(PropertyName = "max_count")]
    public int MaxDeviceCount { get; set; }
}
