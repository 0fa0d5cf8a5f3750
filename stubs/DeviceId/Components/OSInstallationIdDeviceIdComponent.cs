// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.
using System;
using System.IO;
using Microsoft.Win32;

namespace DeviceId.Components
{
    /// <summary>
    /// The identifier the operating system gives its installation: the MachineGuid on Windows,
    /// /etc/machine-id elsewhere; empty when neither can be read.
    /// </summary>
    public class OSInstallationIdDeviceIdComponent : IDeviceIdComponent
    {
        private const string LinuxMachineIdPath = "/etc/machine-id";

        public string GetValue()
        {
            if (OperatingSystem.IsWindows())
            {
                using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                return key?.GetValue("MachineGuid")?.ToString() ?? string.Empty;
            }

            return File.Exists(LinuxMachineIdPath) ? File.ReadAllText(LinuxMachineIdPath).Trim() : string.Empty;
        }
    }
}
