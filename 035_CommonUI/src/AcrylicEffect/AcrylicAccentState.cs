namespace Common.UI.AcrylicEffect
{
    /// <summary>
    /// The blur state of the acrylic
    /// </summary>
    public enum AcrylicAccentState
    {
        /// <summary>
        /// Use the default blur state
        /// </summary>
        Default = -1,

        /// <summary>
        /// Disable the blur effect
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Mirrors ACCENT_ENABLE_GRADIENT; values one to four match DwmEnums.AccentState so a plain
        /// cast maps them.
        /// </summary>
        Gradient = 1,

        /// <summary>
        /// Mirrors ACCENT_ENABLE_TRANSPARENTGRADIENT, the same numeric value as its platform
        /// counterpart.
        /// </summary>
        TransparentGradient = 2,

        /// <summary>
        /// A non-transparent blur effect
        /// </summary>
        BlurBehind = 3,

        /// <summary>
        /// A transparent blur effect
        /// </summary>
        AcrylicBlurBehind = 4,
    }
}
