/*
 * Builds a device-id component from the volume serial of the drive holding the Windows system
 * directory, by querying Win32_LogicalDisk through HardwareInfoGenerator.
 */
namespace Common.Web.Models.DeviceIdComponents
{
    using System;
    using System.IO;
    using System.Linq;
    using Common.Web.Models.Abstract;
    using DeviceId;

    /// <summary>
    /// The serial number of the volume Windows is installed on.
    /// </summary>
    public class SystemVolumeSerialNumberDeviceIdComponent : IDeviceIdComponent
    {
        public string GetValue()
        {
            // Turns a root such as C:\ into C:, the form Win32_LogicalDisk uses for DeviceID.
            var systemDrive = Path.GetPathRoot(Environment.SystemDirectory)?.TrimEnd('\\');
            if (string.IsNullOrEmpty(systemDrive))
            {
                return string.Empty;
            }

            // The first row carrying the property wins; no match gives an empty string.
            return HardwareInfoGenerator
                .GetDeviceProperties("Win32_LogicalDisk WHERE DeviceID = '" + systemDrive + "'", new[] { "VolumeSerialNumber" })
                .Where(x => x.ContainsKey("VolumeSerialNumber"))
                .Select(x => x["VolumeSerialNumber"])
                .FirstOrDefault() ?? string.Empty;
        }
    }
}
