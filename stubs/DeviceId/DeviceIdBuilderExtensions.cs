// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.
using DeviceId.Components;

namespace DeviceId
{
    public static class DeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder AddMotherboardSerialNumber(this DeviceIdBuilder builder)
        {
            return builder.AddComponent(new WmiDeviceIdComponent("MotherboardSerialNumber", "Win32_BaseBoard", "SerialNumber"));
        }

        public static DeviceIdBuilder AddProcessorId(this DeviceIdBuilder builder)
        {
            return builder.AddComponent(new WmiDeviceIdComponent("ProcessorId", "Win32_Processor", "ProcessorId"));
        }

        public static DeviceIdBuilder AddPhysicalMemorySize(this DeviceIdBuilder builder)
        {
            return builder.AddComponent(new WmiDeviceIdComponent("PhysicalMemorySize", "Win32_PhysicalMemory", "Capacity"));
        }

        public static DeviceIdBuilder AddVideoController(this DeviceIdBuilder builder)
        {
            return builder.AddComponent(new WmiDeviceIdComponent("VideoController", "Win32_VideoController", "Name"));
        }

        public static DeviceIdBuilder AddSystemUUID(this DeviceIdBuilder builder)
        {
            return builder.AddComponent(new WmiDeviceIdComponent("SystemUUID", "Win32_ComputerSystemProduct", "UUID"));
        }

        public static DeviceIdBuilder AddOSInstallationID(this DeviceIdBuilder builder)
        {
            return builder.AddComponent(new OSInstallationIdDeviceIdComponent());
        }

        public static DeviceIdBuilder AddMacAddress(this DeviceIdBuilder builder, bool excludeWireless, bool excludeNonPhysical)
        {
            return builder.AddComponent(new MacAddressDeviceIdComponent(excludeWireless, excludeNonPhysical));
        }
    }
}
