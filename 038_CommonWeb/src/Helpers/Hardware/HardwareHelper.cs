/*
 * Gathers machine data from WMI queries, the registry and the screen list, and derives hashed
 * hardware IDs and activation hashes from it. GetHID caches one ID per generator type for the life
 * of the instance, so GetUserHID, GetHash and GetHardwareConfiguration reuse a single computation.
 * GetHwId first tries a DeviceId-based identifier and falls back to the generator only when that
 * yields null, then hashes the result. GetCPUMark blocks on GetCPUMarkAsync, which queries
 * Win32_Processor through SystemInfoProvider and scores the result with CpuInfo.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Models;
using Common.Settings;
using Common.Web.Constants;
using Common.Web.Extensions;
using Common.Web.Helpers.Hardware.DataModels;
using Common.Web.Interfaces;
using Common.Web.Models;
using Common.Web.Models.Abstract;
using Common.Web.Models.DeviceIdComponents;
using Common.Web.SystemInfo;
using DeviceId;
using DeviceId.Components;
using Microsoft.Win32;

namespace Common.Web.Helpers.Hardware
{
    public class HardwareHelper : IHardwareHelper
    {
        /// <summary>
        /// Keyed by the generator's runtime type, not the instance, so two generators of one class
        /// share a cached ID; entries are never removed.
        /// </summary>
        private readonly ConcurrentDictionary<Type, string> _hwIdCache;
        private SystemInfoProvider _provider;
        private DeviceIdBuilder _deviceIdBuilder;

        public HardwareHelper()
        {
            _deviceIdBuilder = new DeviceIdBuilder();
            _provider = new SystemInfoProvider();
            _hwIdCache = new ConcurrentDictionary<Type, string>();
        }

        public string GetUserHID()
        {
            return GetHID(SettingsHelper.Instance.UserHwIdGenerationMethod);
        }

        public string GetHID(IHardwareIDGenerator generator)
        {
            var hwId = string.Empty;

            if (_hwIdCache.ContainsKey(generator.GetType()))
            {
                hwId = _hwIdCache[generator.GetType()];
            }
            else
            {
                hwId = GetHwId(generator);
                _hwIdCache.TryAdd(generator.GetType(), hwId);
            }

            return hwId;
        }

        public string GetHash(string activationCode, string email, IHardwareIDGenerator generator)
        {
            // CryptHelper.Encrypt receives the hardware ID from GetHID and the combined activation
            // code, e-mail and SpecialConsts.MD5HashKey, and its output is MD5-hashed, so the hash
            // changes whenever the hardware ID does.
            return CryptHelper.GetMd5Hash(CryptHelper.Encrypt(
                GetHID(generator),
                HardwareInfoGenerator.Aggregate(new[] { activationCode, email, SpecialConsts.MD5HashKey }, "")));
        }

        public string GetWindowsVersion()
        {
            var version = string.Empty;

            try
            {
                // A missing ProductName yields the "" default. A missing key makes GetValue return
                // null, and the resulting exception is logged, leaving an empty string.
                version = Registry
                    .GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "")
                    .ToString();
            }
            catch (Exception exc)
            {
                Log.Warning(exc);
            }

            return version;
        }

        public string GetWindowsBuild()
        {
            var build = string.Empty;

            try
            {
                build = Registry
                    .GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuild", "")
                    .ToString();
            }
            catch (Exception exc)
            {
                Log.Warning(exc);
            }

            return build;
        }

        public string GetVideoDriverVersions()
        {
            return HardwareInfoGenerator.Aggregate(HardwareInfoGenerator.GetDevicePropertyList("Win32_VideoController", "DriverVersion"), ";");
        }

        public double GetCPUMark()
        {
            // Runs the async query on a thread-pool thread and blocks until it finishes; errors
            // are already caught inside and give 0.0.
            return Task.Run(GetCPUMarkAsync).GetAwaiter().GetResult();
        }

        public IHardwareConfiguration GetHardwareConfiguration()
        {
            // Every getter runs on each call; only UID comes from the cache, and everything else
            // is queried afresh.
            return new HardwareConfiguration
            {
                UID = GetUserHID(),
                OsVersion = GetWindowsVersion(),
                OsBuild = GetWindowsBuild(),
                DeviceModel = GetDeviceModel(),
                Processors = GetProcessorsNames(),
                RAM = GetRam(),
                Videos = GetVideos(),
                VideoDriverVersions = GetVideoDriverVersions(),
                CurrentResolution = GetCurrentResolution(),
                AllResolutions = GeAllResolutions()
            };
        }

        public string GetDeviceModel()
        {
            var manufacturer = HardwareInfoGenerator.GetDevicePropertyList("Win32_ComputerSystem", "Manufacturer").FirstOrDefault();
            var model = HardwareInfoGenerator.GetDevicePropertyList("Win32_ComputerSystem", "Model").FirstOrDefault();

            return $"{manufacturer} {model}";
        }

        public string GetProcessorsNames()
        {
            return HardwareInfoGenerator.Aggregate(HardwareInfoGenerator.GetDevicePropertyList("Win32_Processor", "Name"), ";");
        }

        public string GetRam()
        {
            // Capacities of all memory modules are summed before conversion, e.g. two
            // 8589934592-byte modules give 17179869184 bytes and "16.0Gb".
            return $"{BytesToGbytes(AggregateBytes(HardwareInfoGenerator.GetDevicePropertyList("Win32_PhysicalMemory", "Capacity")))}Gb";
        }

        public string GetVideos()
        {
            const string adapterRam = "AdapterRAM";
            const string name = "Name";
            var parameters = new[] { adapterRam, name };

            var propertiesMap = HardwareInfoGenerator
                .GetDeviceProperties("Win32_VideoController", parameters);

            var list = new List<string>();

            // Controllers that lack either AdapterRAM or Name are skipped, so a controller with no
            // reported memory is left out rather than listed with a blank size.
            foreach (var deviceDictionary in propertiesMap
                .Where(x => x.ContainsKey(adapterRam) && x.ContainsKey(name)))
            {
                var videoRamMemoryInGb = BytesToGbytes(deviceDictionary[adapterRam]);
                list.Add($"{deviceDictionary[name]} ({videoRamMemoryInGb}Gb)");
            }

            return HardwareInfoGenerator.Aggregate(list, ";");
        }

        public string GetCurrentResolution()
        {
            return GetResolution(MonitorInfo.CurrentResolution);
        }

        public string GeAllResolutions()
        {
            var resolutions = new List<string>();

            foreach (var screen in Screen.AllScreens)
            {
                var resolution = GetResolution(screen.Bounds.Size);

                resolutions.Add(resolution);
            }

            return HardwareInfoGenerator.Aggregate(resolutions, ";");
        }

        public async Task<double> GetCPUMarkAsync()
        {
            var cpuMark = 0.0;
            try
            {
                // Property names come from CpuInfo's Description attributes, so the query asks for
                // exactly the keys HardwareInfoParser later reads.
                var cores = HardwareInfoParser.GetDescription<CpuInfo>(nameof(CpuInfo.NumberOfCores));
                var clockSpeed = HardwareInfoParser.GetDescription<CpuInfo>(nameof(CpuInfo.CurrentClockSpeed));
                var properties = new[] { clockSpeed, cores };
                
                var win32InfoAsync = await _provider.GetWin32InfoAsync("Win32_Processor", 
                    properties);
                // Only the first returned processor is scored; with no rows or on any exception
                // the mark stays 0.0.
                if (win32InfoAsync.HasItems())
                {
                    var cpuInfo = HardwareInfoParser.GetCpuInfo(win32InfoAsync[0]);
                    cpuMark = cpuInfo.GetCpuMark();
                }
            }
            catch (Exception e)
            {
                Log.Error($"Error GetCPUMarkAsync() {e}");
            }

            return cpuMark;
        }

        private static string AggregateBytes(List<string> bytesList)
        {
            var aggregatedBytes = 0UL;

            foreach (var bytes in bytesList)
            {
                // Values that do not parse as ulong are skipped instead of failing the total; an
                // empty list yields "0".
                if (ulong.TryParse(bytes, out var bytesInNumbers))
                {
                    aggregatedBytes += bytesInNumbers;
                }
            }

            return aggregatedBytes.ToString();
        }

        private static string BytesToGbytes(string bytes)
        {
            var result = string.Empty;

            if (ulong.TryParse(bytes, out var bytesInNumbers))
            {
                // Divides by 1024 three times and formats with one decimal in the current culture,
                // e.g. 17179869184 gives "16.0"; unparseable input returns an empty string.
                result = (bytesInNumbers / 1024.0 / 1024.0 / 1024.0).ToString("F1");
            }

            return result;
        }

        private static string GetResolution(Size resolution)
        {
            return $"{resolution.Width}x{resolution.Height}";
        }

        private static string GetHwId(IHardwareIDGenerator generator)
        {
            // GetDeviceId returns null when building the DeviceId throws, and that null switches
            // to the generator's own hardware ID.
            var hardwareID = GetDeviceId() ?? GetConsoleHardwareId(generator);
            // The raw ID and its combination with SpecialConsts.MD5HashKey go through
            // CryptHelper.Encrypt and then an MD5 hash, so GetHID hands out this hash rather than
            // the raw hardware string.
            return CryptHelper.GetMd5Hash(CryptHelper.Encrypt(
                hardwareID,
                HardwareInfoGenerator.Aggregate(new[] { hardwareID, SpecialConsts.MD5HashKey }, "")));
        }

        private static string GetDeviceId()
        {
            string result = null;

            try
            {
                // Component order fixes the joined string: motherboard serial, processor ID, BIOS
                // serial, then system volume serial, concatenated by JoinFormatter. This path
                // ignores the generator given to GetHwId, so every generator type gets the same ID
                // while it succeeds.
                result = new DeviceIdBuilder()
                    .AddMotherboardSerialNumber()
                    .AddProcessorId()
                    .AddBiosSerialNumber()
                    .AddSystemVolumeSerialNumber()
                    .UseFormatter(new JoinFormatter()).ToString();
                Log.Info("Device ID created successfully");
            }
            catch (Exception exc)
            {
                Log.Error($"Error create device id. Using method 1: {exc}");
            }

            return result;
        }

        private static string GetConsoleHardwareId(IHardwareIDGenerator generator)
        {
            return generator.GetHardwareId();
        }
    }
}
