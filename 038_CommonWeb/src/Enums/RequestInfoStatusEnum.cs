/*
 * Request outcomes; each EnumMember value is the wire string for its member, so for example
 * AuthError maps to auth_error.
 */
using System.Runtime.Serialization;

namespace Common.Web.Enums
{
    /// <summary>
    /// Request type enum.
    /// </summary>
    public enum RequestInfoStatusEnum
    {
        [EnumMember(Value = "success")]
        Success,

        [EnumMember(Value = "server_error")]
        ServerError,

        [EnumMember(Value = "auth_error")]
        AuthError,

        [EnumMember(Value = "license_error")]
        LicenseError,

        /// <summary>
        /// Its wire string is validate_error, not validation_error.
        /// </summary>
        [EnumMember(Value = "validate_error")]
        ValidationError,

        [EnumMember(Value = "error")]
        Error,
    }
}
