namespace Common.UI.Colors
{
    /// <summary>
    /// Shades are ordered from lightest at zero to darkest at six, with Normal in the middle at
    /// three, so the numbers can be compared or stepped.
    /// </summary>
    public enum AccentColorLightness
    {
        /// <summary>
        /// Lightest
        /// </summary>
        Lightest = 0,

        /// <summary>
        /// Light
        /// </summary>
        Light = 1,

        /// <summary>
        /// Medium light
        /// </summary>
        MediumLight = 2,

        /// <summary>
        /// Normal
        /// </summary>
        Normal = 3,

        /// <summary>
        /// Medium dark
        /// </summary>
        MediumDark = 4,

        /// <summary>
        /// Dark
        /// </summary>
        Dark = 5,

        /// <summary>
        /// Darkest
        /// </summary>
        Darkest = 6
    }
}
