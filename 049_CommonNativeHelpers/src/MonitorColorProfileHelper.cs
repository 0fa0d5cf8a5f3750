using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Common.Native.Helpers.Enums;
using Common.Native.Helpers.Types;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Reads the colour profiles Windows associates with a monitor and the default sRGB working space.
    /// </summary>
    public static class MonitorColorProfileHelper
    {
        /// <summary>
        /// Returns the full path of the default ICC profile of the first monitor on the given display
        /// (for example \\.\DISPLAY1), or null when the monitor has none.
        /// </summary>
        public static string GetMonitorColorProfile(string deviceName)
        {
            var device = new DISPLAY_DEVICE { cb = Marshal.SizeOf<DISPLAY_DEVICE>() };
            if (!Win32Helper.EnumDisplayDevices(deviceName, 0, ref device, 0))
            {
                return null;
            }

            var scope = Win32Helper.WcsGetUsePerUserProfiles(device.DeviceKey, DeviceClassFlags.CLASS_MONITOR, out var usePerUser) && usePerUser
                ? WcsProfileManagementScope.WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER
                : WcsProfileManagementScope.WCS_PROFILE_MANAGEMENT_SCOPE_SYSTEM_WIDE;

            var profileName = GetDefaultColorProfile(scope, device.DeviceKey, ColorProfileSubType.CPST_NONE);
            return profileName == null ? null : Path.Combine(GetColorDirectory(), profileName);
        }

        /// <summary>
        /// Returns the full path of the current user's default RGB working space profile, or null when
        /// it cannot be read.
        /// </summary>
        public static string GetSrgbProfilePath()
        {
            var profileName = GetDefaultColorProfile(WcsProfileManagementScope.WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER, null, ColorProfileSubType.CPST_RGB_WORKING_SPACE);
            return profileName == null ? null : Path.Combine(GetColorDirectory(), profileName);
        }

        private static string GetDefaultColorProfile(WcsProfileManagementScope scope, string deviceKey, ColorProfileSubType subType)
        {
            if (!Win32Helper.WcsGetDefaultColorProfileSize(scope, deviceKey, ColorProfileType.CPT_ICC, subType, 0, out var size) || size == 0)
            {
                return null;
            }

            // The size is in bytes, two per character.
            var name = new StringBuilder((int)size / 2);
            if (!Win32Helper.WcsGetDefaultColorProfile(scope, deviceKey, ColorProfileType.CPT_ICC, subType, 0, size, name))
            {
                return null;
            }

            return name.Length == 0 ? null : name.ToString();
        }

        private static string GetColorDirectory()
        {
            uint size = 260 * 2;
            var directory = new StringBuilder((int)size / 2);
            return Win32Helper.GetColorDirectory(null, directory, ref size) ? directory.ToString() : string.Empty;
        }
    }
}
