/*
 * The install view for plugins, shown through a ShowDialog call that returns no result.
 */
namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginInstallView
    {
        void ShowDialog();
    }
}
