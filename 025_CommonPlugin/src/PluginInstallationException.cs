namespace Common.Plugin;

/// <summary>
/// Indicates that an exception occurred during installation of the plugin.
/// </summary>
public class PluginInstallationException : Exception
{
    /// <inheritdoc />
    public PluginInstallationException()
    {
    }
    /// <summary>
    /// Wraps the failure from a plugin installation step so crash reporting groups it under one
    /// fixed message.
    /// </summary>
    public PluginInstallationException(Exception inner)
        : base("An error occurred while installing the plugin!", inner)
    {
    }
}
