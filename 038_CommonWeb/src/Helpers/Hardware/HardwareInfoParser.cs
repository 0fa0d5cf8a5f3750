/*
 * Turns a name-to-value dictionary into a CpuInfo, using each CpuInfo property's Description
 * attribute as the dictionary key. HardwareHelper also calls GetDescription to build the property
 * list for its query, so both sides agree on the keys.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Common.Web.Helpers.Hardware.DataModels;

namespace Common.Web.Helpers.Hardware
{
    internal static class HardwareInfoParser
    {
        public static CpuInfo GetCpuInfo(Dictionary<string, string> cpuInfoData)
        {
            // A null row gives a null CpuInfo; a row missing a key still produces one, with 0 for
            // that value.
            if (cpuInfoData == null)
            {
                return null;
            }

            var cores = GetDescription<CpuInfo>(nameof(CpuInfo.NumberOfCores));
            var clockSpeed = GetDescription<CpuInfo>(nameof(CpuInfo.CurrentClockSpeed));

            var currentClockSpeed = GetDouble(cpuInfoData, clockSpeed);
            var numberOfCores = GetDouble(cpuInfoData, cores);
            
            var cpuModel = new CpuInfo(currentClockSpeed, numberOfCores);

            return cpuModel;
        }

        private static double GetDouble(Dictionary<string, string> data, string key)
        {
            var result = 0.0;
            if (data.TryGetValue(key, out var value))
            {
                // Parsed with the invariant culture, so a "." decimal works under any locale; a
                // failed parse leaves result at 0 because TryParse sets it to 0.
                double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
            }

            return result;
        }

        public static string GetDescription<T>(string fieldName)
        {
            string description;

            var propertyInfo = typeof(T).GetProperty(fieldName.ToString());

            if (propertyInfo != null)
            {
                try
                {
                    // Indexing [0] throws when the property has no DescriptionAttribute; the catch
                    // turns that into null, just as a missing property does.
                    description = ((DescriptionAttribute)propertyInfo
                        .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
                }
                catch
                {
                    description = null;
                }
            }
            else
            {
                description = null;
            }

            return description;
        }
    }
}
