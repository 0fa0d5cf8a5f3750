/*
 * Opens the plugin install window; no result is returned to the caller.
 */
namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginDialogCreator
    {
        void ShowInstallWindow();
    }
}
