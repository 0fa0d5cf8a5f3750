namespace Common.Native.Helpers.Enums
{
    /// <summary>
    /// Represents DPI metrics.
    /// </summary>
    public enum DpiType : int
    {
        /// <summary>
        /// The effective DPI. This value should be used when determining the correct scale factor for scaling UI elements.
        /// This incorporates the scale factor set by the user for this specific display.
        /// </summary>
        Effective = 0,

        /// <summary>
        /// The angular DPI. Represents the angular resolution of the display, in radians.
        /// </summary>
        Angular = 1,

        /// <summary>
        /// The raw DPI. Represents the resolution of the display panel.
        /// </summary>
        Raw = 2,
    }
}
