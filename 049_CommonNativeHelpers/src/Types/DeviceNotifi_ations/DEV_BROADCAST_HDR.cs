using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types.DeviceNotifiсations
{
    /// <summary>
    /// DEV_BROADCAST_HDR contains information about a device event.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DEV_BROADCAST_HDR
    {
        /// <summary>
        /// The size in bytes of this structure.
        /// </summary>
        public uint dbch_size;

        /// <summary>
        /// The device type.
        /// </summary>
        public uint dbch_devicetype;

        /// <summary>
        /// Reserved. Do not use.
        /// </summary>
        public uint dbch_reserved;
    }
}
