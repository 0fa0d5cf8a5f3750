using System;

namespace Common.Web.DataModels.HardwareInfoDataModels
{
    /// <summary>
    /// The hardware fields with the version of their layout.
    /// </summary>
    public class HardwareInfo
    {
        public HardwareInfoData Data { get; }

        public Version Version { get; }

        public HardwareInfo(HardwareInfoData data, Version version)
        {
            Data = data;
            Version = version;
        }
    }
}
