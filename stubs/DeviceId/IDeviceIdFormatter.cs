// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.
using System.Collections.Generic;

namespace DeviceId
{
    /// <summary>
    /// Turns the components, in the order they were added, into the identifier string.
    /// </summary>
    public interface IDeviceIdFormatter
    {
        string GetDeviceId(IEnumerable<IDeviceIdComponent> components);
    }
}
