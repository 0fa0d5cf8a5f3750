/*
 * Reads hardware properties from WMI for the hardware-id methods derived from this base.
 * GetDeviceProperties opens a local CIM session, runs one WQL SELECT over a class in root\cimv2,
 * and turns each instance into a dictionary of its non-null values as strings.
 * GetDevicePropertyList narrows that to one property, and Aggregate joins such strings. A query
 * failure is logged as a warning rather than thrown.
 */
namespace Common.Web.Models.Abstract
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Infrastructure.Interfaces;
    using Common.Infrastructure.Logics.Loggers;
    using Microsoft.Management.Infrastructure;

    /// <summary>
    /// Base of the hardware-id methods, with the WMI queries they are built from.
    /// </summary>
    public abstract class HardwareInfoGenerator : IHardwareIDGenerator
    {
        private const string WmiNamespace = @"root\cimv2";

        public abstract string GetHardwareId();

        public static string Aggregate(IEnumerable<string> items, string separator)
        {
            // A null sequence gives an empty string; ["A", "B"] with "-" gives "A-B".
            return string.Join(separator, items ?? Enumerable.Empty<string>());
        }

        /// <summary>
        /// The property of every instance of the WMI class that has it; empty when WMI cannot be
        /// queried.
        /// </summary>
        public static List<string> GetDevicePropertyList(string wmiClass, string property)
        {
            // Instances without a value for the property are dropped, so the list can be shorter
            // than the instance count.
            return GetDeviceProperties(wmiClass, new[] { property })
                .Where(x => x.ContainsKey(property))
                .Select(x => x[property])
                .ToList();
        }

        /// <summary>
        /// One dictionary per instance, holding the asked properties that have a value.
        /// </summary>
        public static List<Dictionary<string, string>> GetDeviceProperties(string wmiClass, string[] properties)
        {
            var result = new List<Dictionary<string, string>>();
            try
            {
                using (var session = CimSession.Create(null))
                {
                    // For example, ("Win32_BIOS", ["SerialNumber"]) gives "SELECT SerialNumber
                    // FROM Win32_BIOS".
                    var query = $"SELECT {string.Join(", ", properties)} FROM {wmiClass}";
                    foreach (var instance in session.QueryInstances(WmiNamespace, "WQL", query))
                    {
                        // Each instance is disposed once its values are copied out.
                        using (instance)
                        {
                            var values = new Dictionary<string, string>();
                            foreach (var property in properties)
                            {
                                var value = instance.CimInstanceProperties[property]?.Value;
                                if (value != null)
                                {
                                    // Invariant culture keeps numbers formatted the same whatever
                                    // the user's locale.
                                    values[property] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }

                            result.Add(values);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Instances read before the error stay in the returned list.
                Log.Warning(ex);
            }

            return result;
        }
    }
}
