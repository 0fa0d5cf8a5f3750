// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.
using System;
using System.Collections.Generic;
using System.Management;

namespace DeviceId.Components
{
    /// <summary>
    /// Reads one property of a WMI class. Several instances give their values sorted and joined
    /// with commas; off Windows, or when WMI fails, the value is empty.
    /// </summary>
    public class WmiDeviceIdComponent : IDeviceIdComponent
    {
        private readonly string _className;
        private readonly string _propertyName;

        public WmiDeviceIdComponent(string name, string className, string propertyName)
        {
            _className = className;
            _propertyName = propertyName;
        }

        public string GetValue()
        {
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }

            var values = new List<string>();
            try
            {
                using var searcher = new ManagementObjectSearcher($"SELECT {_propertyName} FROM {_className}");
                using var results = searcher.Get();
                foreach (var result in results)
                {
                    using (result)
                    {
                        var value = result[_propertyName]?.ToString()?.Trim();
                        if (!string.IsNullOrEmpty(value))
                        {
                            values.Add(value);
                        }
                    }
                }
            }
            catch (ManagementException)
            {
                return string.Empty;
            }

            values.Sort(StringComparer.Ordinal);
            return string.Join(",", values);
        }
    }
}
