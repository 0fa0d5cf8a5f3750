/*
 * Generation status that Newtonsoft.Json reads and writes as the lowercase EnumMember strings.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Common.Web.Enums;

[JsonConverter(typeof(StringEnumConverter))]
public enum GenerativeStatusEnum
{
    /// <summary>
    /// Has no EnumMember value, so it is written as None.
    /// </summary>
    None,

    [EnumMember(Value = "processing")]
    Processing,

    [EnumMember(Value = "completed")]
    Completed,

    [EnumMember(Value = "error")]
    Error,

    [EnumMember(Value = "failed")]
    Failed
}
