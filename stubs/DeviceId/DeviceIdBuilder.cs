// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.
using System.Collections.Generic;

namespace DeviceId
{
    /// <summary>
    /// Collects components in the order they are added; <see cref="ToString"/> formats them.
    /// </summary>
    public class DeviceIdBuilder
    {
        private readonly List<IDeviceIdComponent> _components = new();
        private IDeviceIdFormatter _formatter;

        public DeviceIdBuilder AddComponent(IDeviceIdComponent component)
        {
            _components.Add(component);
            return this;
        }

        public DeviceIdBuilder UseFormatter(IDeviceIdFormatter formatter)
        {
            _formatter = formatter;
            return this;
        }

        public override string ToString()
        {
            return _formatter.GetDeviceId(_components);
        }
    }
}
