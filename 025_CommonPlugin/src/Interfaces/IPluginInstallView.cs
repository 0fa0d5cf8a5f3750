/*
 * Declares a view contract that has only a parameterless ShowDialog.
 */
namespace Common.Plugin.Interfaces
{
    public interface IPluginInstallView
    {
        void ShowDialog();
    }
}
