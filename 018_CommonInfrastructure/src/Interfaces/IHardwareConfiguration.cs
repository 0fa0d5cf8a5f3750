/*
 * Holds a hardware and OS description as settable strings, from the identifier through processors,
 * RAM, video and screen resolutions, and compares itself with another configuration to detect
 * changes.
 */
using System.Security.Cryptography;

namespace Common.Infrastructure.Interfaces
{
    public interface IHardwareConfiguration
    {
        string UID { get; set; }
        string OsVersion { get; set; }
        string OsBuild { get; set; }
        string DeviceModel { get; set; }
        string Processors { get; set; }
        string RAM { get; set; }
        string Videos { get; set; }
        string VideoDriverVersions { get; set; }
        string CurrentResolution { get; set; }
        string AllResolutions { get; set; }

        bool CheckIfConfigurationChanged(IHardwareConfiguration currentConfiguration);
    }
}
