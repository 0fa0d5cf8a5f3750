/*
 * Holds CPU clock speed and core count; GetCpuMark multiplies clock/1000 by cores, so 3600 and 8
 * cores give 28.8.
 */
using System.ComponentModel;

namespace Common.Web.Helpers.Hardware.DataModels
{
    internal class CpuInfo
    {
        public CpuInfo(double currentClockSpeed, double numberOfCores)
        {
            this.CurrentClockSpeed = currentClockSpeed;
            this.NumberOfCores = numberOfCores;
        }

        /// <summary>
        /// The Description carries the property name, which HardwareInfoParser reads back as the
        /// key to query and parse; renaming the property changes that key.
        /// </summary>
        [Description(nameof(CurrentClockSpeed))]
        public double CurrentClockSpeed { get; }

        [Description(nameof(NumberOfCores))]
        public double NumberOfCores { get; }

        public double GetCpuMark()
        {
            return CurrentClockSpeed / 1000 * NumberOfCores;
        }
    }
}
