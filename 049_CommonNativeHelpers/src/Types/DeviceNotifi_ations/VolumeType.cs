namespace Common.Native.Helpers.Types.DeviceNotifiсations
{
    /// <summary>
    /// The volume type
    /// </summary>
    internal enum VolumeType : ushort
    {
        /// <summary>
        /// Change of another kind in the device configuration.
        /// </summary>
        Other = 0,

        /// <summary>
        /// Change of the media in the device.
        /// </summary>
        Media = 1,

        /// <summary>
        /// Change in a network device configuration.
        /// </summary>
        Net = 2,
    }
}
