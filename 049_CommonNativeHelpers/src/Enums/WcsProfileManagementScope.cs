/*
 * Profile management scope: system-wide is 0, current user is 1.
 */
namespace Common.Native.Helpers.Enums
{
    internal enum WcsProfileManagementScope : uint
    {
        WCS_PROFILE_MANAGEMENT_SCOPE_SYSTEM_WIDE,
        WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER,
    }
}
