/*
 * One installable plugin keyed by PluginEnum. It reports whether it can install or update and
 * whether it needs elevation. It installs, updates and uninstalls itself and is initialized from
 * argument strings. Images are passed in through ImportImage, and result paths are built from
 * arguments.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums.Plugin;

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPlugin
    {
        PluginEnum Id { get; }
        bool IsElevationRequired { get; }
        string DisplayName { get; set; }

        bool CanInstall();
        bool CanUpdate();
        bool Update();
        bool Initialize(IEnumerable<string> arguments);
        bool IsInstalled();
        void Install();
        void Uninstall();
        bool CheckRunningProcess();
        bool IsHostAppRegistered();
        void ImportImage(string fullFilePath);
        string GetResultPath(List<string> args);

        void SetApplicationPath(string fileName);
    }
}
