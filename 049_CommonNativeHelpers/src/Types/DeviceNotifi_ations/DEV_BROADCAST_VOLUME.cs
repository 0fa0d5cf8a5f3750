using System.Runtime.InteropServices;

namespace Common.Native.Helpers.Types.DeviceNotifiсations
{
    /// <summary>
    /// It contains information about a logical volume or network device.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DEV_BROADCAST_VOLUME
    {
        /// <summary>
        /// The size in bytes of this structure.
        /// </summary>
        public uint dbcv_size;

        /// <summary>
        /// The device type.
        /// </summary>
        public uint dbcv_devicetype;

        /// <summary>
        /// Reserved. Do not use.
        /// </summary>
        public uint dbcv_reserved;

        /// <summary>
        /// Logical unit mask identifying one or more volumes. Each bit corresponds to a
        /// drive letter, bit 0 = A, bit 1 = B, and so on,
        /// for example, DBT_DEVICEARRIVAL message is received for volume E.
        /// The dbcv_unitmask parameter will contain 0x10.
        /// Following through with this example, the dbcv_flags parameter will contain 0.
        /// </summary>
        public uint dbcv_unitmask;

        /// <summary>
        /// Flags containing additional information.
        /// </summary>
        public ushort dbcv_flags;
    }
}
