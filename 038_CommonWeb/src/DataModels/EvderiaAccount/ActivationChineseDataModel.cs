/*
 * Describes an activation reply: request status, key result code and a device-count message, read
 * through its own converter type.
 */
using Common.Web.Enums;
using Newtonsoft.Json;

namespace Common.Web.DataModels.EvderiaAccount;

[JsonConverter(typeof(ActivationChineseDataModelConverter))]
public class ActivationChineseDataModel
{
    [JsonProperty(PropertyName = "status")]
    public RequestInfoStatusEnum Status { get; set; }

    [JsonProperty(PropertyName = "result")]
    public ChineseKeyStatusEnum ResultCode { get; set; }

    [JsonProperty(PropertyName = "message")]
    public ChineseMessageDataModel Message { get; set; }

    public string ErrorMessage { get; set; }

    /// <summary>
    /// Both codes start as Error, so an instance that nothing fills in reports failure.
    /// </summary>
    public ActivationChineseDataModel()
    {
        ResultCode = ChineseKeyStatusEnum.Error;
        Status = RequestInfoStatusEnum.Error;
    }
}
