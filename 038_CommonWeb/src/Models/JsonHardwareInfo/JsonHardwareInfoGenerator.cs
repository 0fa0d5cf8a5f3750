/*
 * Collects seven hardware and OS properties, each read through its own single-component DeviceId
 * builder, and returns them as a JSON text that serves as the hardware identifier. The values are
 * placed in separate fields of a HardwareInfoData record, wrapped with a 1.0 version tag and
 * serialized with Newtonsoft.Json.
 */
namespace Common.Web.Models.JsonHardwareInfo
{
    using Common.Infrastructure.Interfaces;
    using Common.Web.DataModels.HardwareInfoDataModels;
    using Common.Web.Extensions;
    using Common.Web.Helpers.Hardware;
    using DeviceId;
    using Newtonsoft.Json;
    using System;

    public class JsonHardwareInfoGenerator : IHardwareIDGenerator
    {
        /// <summary>
        /// Shared by every builder below; because each builder holds exactly one component, the ",
        /// " separator never appears and each result is just that component's value.
        /// </summary>
        readonly JoinFormatter _formatter = new JoinFormatter(", ");

        public string GetHardwareId()
        {
            // Building one builder per property keeps each value in its own JSON field instead of
            // one merged device ID string.
            var hardwareInfo = new HardwareInfo(new HardwareInfoData
            {
                CPU = GetCPU(),
                GPU = GetGPU(),
                SystemVolume = GetSystemVolume(),
                MACAddress = GetMACAddress(),
                MachineID = GetMachineID(),
                RAMCapacity = GetRAMCapacity(),
                SystemUUID = GetSystemUUID(),
            }, new Version(1, 0));

            // The returned ID is the JSON text itself, so any change in a collected value or in
            // the HardwareInfo shape yields a different ID.
            return JsonConvert.SerializeObject(hardwareInfo);
        }


        private string GetRAMCapacity()
        {
            return new DeviceIdBuilder()
                .AddPhysicalMemorySize()
                .UseFormatter(_formatter)
                .ToString();
        }

        private string GetMachineID()
        {
            return new DeviceIdBuilder()
                .AddOSInstallationID()
                .UseFormatter(_formatter)
                .ToString(); ;
        }

        private string GetMACAddress()
        {
            // Wireless and non-physical adapters are excluded, so virtual or Wi-Fi adapters do not
            // feed into this value.
            return new DeviceIdBuilder()
                .AddMacAddress(excludeWireless: true, excludeNonPhysical: true)
                .UseFormatter(_formatter)
                .ToString(); ;
        }

        private string GetSystemVolume()
        {
            return new DeviceIdBuilder()
                .AddSystemVolumeSerialNumber()
                .UseFormatter(_formatter)
                .ToString(); ;
        }

        private string GetGPU()
        {
            return new DeviceIdBuilder()
                .AddVideoController()
                .UseFormatter(_formatter)
                .ToString(); ;
        }

        private string GetCPU()
        {
            return new DeviceIdBuilder()
                .AddProcessorId()
                .UseFormatter(_formatter)
                .ToString(); ;
        }

        private string GetSystemUUID()
        {
            return new DeviceIdBuilder()
                .AddSystemUUID()
                .UseFormatter(_formatter)
                .ToString();
        }
    }
}
