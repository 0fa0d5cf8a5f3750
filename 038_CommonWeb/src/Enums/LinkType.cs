/*
 * Link kinds that Newtonsoft writes as strings, using the EnumMember value where one is present.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Common.Web.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LinkType
    {
        /// <summary>
        /// This member has no EnumMember, so it is written by its own name.
        /// </summary>
        None,
        [EnumMember(Value = "external")]
        External,
        [EnumMember(Value = "internal")]
        Internal,
        [EnumMember(Value = "deeplink")]
        Deeplink
    }
}
