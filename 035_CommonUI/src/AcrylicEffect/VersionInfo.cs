namespace Common.UI.AcrylicEffect
{
    /// <summary>
    /// Windows versions that decide which accent effect is available.
    /// </summary>
    internal static class VersionInfo
    {
        public static Version CurrentVersion { get; } = Environment.OSVersion.Version;

        public static Version Windows10 { get; } = new Version(10, 0, 10240);

        public static Version Windows10_1809 { get; } = new Version(10, 0, 17763);

        public static Version Windows11 { get; } = new Version(10, 0, 22000);
    }
}
