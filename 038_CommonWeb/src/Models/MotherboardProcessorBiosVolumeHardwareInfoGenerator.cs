namespace Common.Web.Models
{
    using Common.Web.Extensions;
    using Common.Web.Helpers.Hardware;
    using Common.Web.Models.Abstract;
    using DeviceId;

    /// <summary>
    /// The latest hardware-id method: motherboard serial, processor id, BIOS serial and system
    /// volume serial, joined in that order.
    /// </summary>
    public class MotherboardProcessorBiosVolumeHardwareInfoGenerator : HardwareInfoGenerator
    {
        public override string GetHardwareId()
        {
            return new DeviceIdBuilder()
                .AddMotherboardSerialNumber()
                .AddProcessorId()
                .AddBiosSerialNumber()
                .AddSystemVolumeSerialNumber()
                .UseFormatter(new JoinFormatter())
                .ToString();
        }
    }
}
