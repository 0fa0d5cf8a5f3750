using System.Runtime.Serialization;

namespace Common.Web.Enums
{
    /// <summary>
    /// KeyStatus enum containing possible response key values.
    /// </summary>
    public enum KeyStatusEnum
    {
        /// <summary>
        /// Initial Empty Value
        /// </summary>
        [EnumMember(Value = "empty")]
        Empty,

        /// <summary>
        /// Key is valid.
        /// </summary>
        [EnumMember(Value = "valid")]
        Valid,

        /// <summary>
        ///  Key is deactivated on the server.
        /// </summary>
        [EnumMember(Value = "deactivate")]
        Deactivated,

        /// <summary>
        ///  Current app version does not match new license key.
        /// </summary>
        [EnumMember(Value = "expired")]
        Expired,

        /// <summary>
        /// Does not much License rules.
        /// </summary>
        [EnumMember(Value = "not_allowed_device")]
        NotAllowedDevice,

        /// <summary>
        /// Paused License by Admin
        /// </summary>
        [EnumMember(Value = "paused")]
        Paused,
    }
}
