using System;

namespace Common.Native.Helpers.Enums
{
    /// <summary>
    /// Indicates the display monitor capabilities and state.
    /// </summary>
    [Flags]
    public enum DisplayDeviceStateFlags : uint
    {
        /// <summary>
        /// The device is part of the desktop.
        /// </summary>
        AttachedToDesktop = 0x1,

        /// <summary>
        /// No summary here. Active and Attached reuse the bits 0x1 and 0x2 of AttachedToDesktop and
        /// MultiDriver. HasFlag therefore cannot tell each pair apart, and ToString may print
        /// either name. Read the bits by the kind of device queried: an adapter or a monitor.
        /// </summary>
        MultiDriver = 0x2,

        /// <summary>
        /// The primary desktop is on the device.
        /// </summary>
        PrimaryDevice = 0x4,

        /// <summary>
        /// Represents a pseudo device used to mirror application drawing for remoting or other purposes.
        /// </summary>
        MirroringDriver = 0x8,

        /// <summary>
        /// The device is VGA compatible.
        /// </summary>
        VGACompatible = 0x10,

        /// <summary>
        /// The device is removable; it cannot be the primary display.
        /// </summary>
        Removable = 0x20,

        /// <summary>
        /// The device has more display modes than its output devices support.
        /// </summary>
        ModesPruned = 0x8000000,

        /// <summary>
        /// Represents a remote display device.
        /// </summary>
        Remote = 0x4000000,

        /// <summary>
        /// The device is disconnected.
        /// </summary>
        Disconnect = 0x2000000,

        /// <summary>
        /// The device is active.
        /// </summary>
        Active = 0x1,

        /// <summary>
        /// The device is attached.
        /// </summary>
        Attached = 0x2,
    }
}
