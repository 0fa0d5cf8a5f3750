/*
 * Declares one parameterless method for showing an install window.
 */
namespace Common.Plugin.Interfaces
{
    public interface IPluginDialogCreator
    {
        void ShowInstallWindow();
    }
}
