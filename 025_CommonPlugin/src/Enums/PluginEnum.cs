namespace Common.Plugin.Enums
{
    /// <summary>
    /// The host the application was started from; Standalone when started on its own.
    /// </summary>
    public enum PluginEnum
    {
        None,
        Standalone,
        Photoshop,
        Lightroom,
        PsElements
    }
}
