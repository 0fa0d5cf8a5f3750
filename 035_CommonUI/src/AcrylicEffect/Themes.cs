namespace Common.UI.AcrylicEffect
{
    /// <summary>
    /// Auto follows the operating system setting, while Light and Dark force one theme.
    /// </summary>
    public enum Themes
    {
        /// <summary>
        /// Depends on windows
        /// </summary>
        Auto,

        /// <summary>
        /// Light theme
        /// </summary>
        Light,

        /// <summary>
        /// Dark theme
        /// </summary>
        Dark
    }
}
