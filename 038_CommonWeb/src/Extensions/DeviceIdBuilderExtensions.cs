/*
 * Fluent DeviceIdBuilder extensions that each add one hardware component and return the same
 * builder so calls chain; HardwareHelper.GetDeviceId uses both after the motherboard and processor
 * components.
 */
using Common.Web.Models.DeviceIdComponents;
using DeviceId;
using DeviceId.Components;

namespace Common.Web.Extensions
{
    public static class DeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder AddBiosSerialNumber(this DeviceIdBuilder deviceIdBuilder)
        {
            deviceIdBuilder.AddComponent(new WmiDeviceIdComponent("", "Win32_BIOS", "SerialNumber"));
            return deviceIdBuilder;
        }

        public static DeviceIdBuilder AddSystemVolumeSerialNumber(this DeviceIdBuilder deviceIdBuilder)
        {
            deviceIdBuilder.AddComponent(new SystemVolumeSerialNumberDeviceIdComponent());
            return deviceIdBuilder;
        }
    }
}
