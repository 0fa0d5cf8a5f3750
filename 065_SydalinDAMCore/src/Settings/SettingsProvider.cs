namespace Sydalin.DAM.Core.Settings
{
    /// <summary>
    /// The one catalog settings instance every part reads.
    /// </summary>
    public static class SettingsProvider
    {
        public static IDAMSettings DAMSettings { get; set; } = new DAMSettings();
    }
}
