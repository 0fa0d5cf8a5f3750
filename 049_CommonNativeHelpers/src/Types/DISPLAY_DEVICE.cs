/*
 * Mirrors the native DISPLAY_DEVICEW layout; CharSet.Unicode and the fixed buffer sizes keep the
 * managed and native layouts matching.
 */
using System.Runtime.InteropServices;
using Common.Native.Helpers.Enums;

namespace Common.Native.Helpers.Types
{
    /// <summary>
    /// Receives information about a display device from EnumDisplayDevices.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DISPLAY_DEVICE
    {
        /// <summary>
        /// Must hold the structure size before EnumDisplayDevices is called, as
        /// MonitorColorProfileHelper sets it.
        /// </summary>
        public int cb;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString;

        public DisplayDeviceStateFlags StateFlags;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;

        /// <summary>
        /// MonitorColorProfileHelper passes this key to the WCS profile calls.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;
    }
}
