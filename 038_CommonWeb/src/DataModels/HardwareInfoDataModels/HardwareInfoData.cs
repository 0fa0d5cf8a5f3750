namespace Common.Web.DataModels.HardwareInfoDataModels
{
    /// <summary>
    /// One field per hardware component of the JSON fingerprint.
    /// </summary>
    public class HardwareInfoData
    {
        public string CPU { get; set; }
        public string GPU { get; set; }
        public string SystemVolume { get; set; }
        public string MACAddress { get; set; }
        public string MachineID { get; set; }
        public string RAMCapacity { get; set; }
        public string SystemUUID { get; set; }
    }
}
