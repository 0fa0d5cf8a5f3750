// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.

namespace DeviceId
{
    /// <summary>
    /// One piece of the device identifier.
    /// </summary>
    public interface IDeviceIdComponent
    {
        /// <summary>
        /// Returns the component's value, or an empty string when this machine does not offer it.
        /// </summary>
        string GetValue();
    }
}
