namespace Sydalin.DAM.Core.Enums
{
    /// <summary>
    /// The icon shown for an image's white balance light source.
    /// </summary>
    public enum WhiteBalanceIconTypeEnum
    {
        Auto,
        Daylight,
        Cloudy,
        Shade,
        Tungsten,
        Fluorescent,
        Flash,
        Custom
    }
}
