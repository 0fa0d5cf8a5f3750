/*
 * Turns multi-line console output into one property dictionary per device, grouping by line count
 * rather than by any separator between devices.
 */
using System;
using System.Collections.Generic;

namespace Common.Web.SystemInfo
{
    /// <summary>
    /// Reads "name=value" lines; every propertiesCount lines make up one device.
    /// </summary>
    public class ConsoleResultParser : IConsoleResultParser
    {
        public List<Dictionary<string, string>> Parse(string consoleInfo, int propertiesCount)
        {
            var devices = new List<Dictionary<string, string>>();
            if (string.IsNullOrEmpty(consoleInfo) || propertiesCount <= 0)
            {
                return devices;
            }

            // Blank lines are dropped before counting, so they do not shift the grouping.
            var lines = consoleInfo.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> device = null;
            for (var i = 0; i < lines.Length; i++)
            {
                if (i % propertiesCount == 0)
                {
                    device = new Dictionary<string, string>();
                    devices.Add(device);
                }

                var separator = lines[i].IndexOf('=');
                // A line with no '=' or starting with '=' still counts toward its group but adds
                // no entry; a repeated name overwrites the earlier value.
                if (separator > 0)
                {
                    device[lines[i].Substring(0, separator)] = lines[i].Substring(separator + 1).Trim();
                }
            }

            return devices;
        }
    }
}
