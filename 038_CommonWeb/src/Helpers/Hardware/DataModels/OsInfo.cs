/*
 * Read-only holder for one operating-system name, whose property carries the Description
 * "Caption".
 */
using System.ComponentModel;

namespace Common.Web.Helpers.Hardware.DataModels
{
    internal class OsInfo
    {
        [Description("Caption")]
        public string OsName { get; }

        public OsInfo(string osName)
        {
            OsName = osName;
        }
    }
}
