/*
 * Declares read-only plugin-mode state: external editor and silent start flags, the current and
 * known PluginEnum values, and per-plugin queries.
 */
using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Plugin.Enums;

namespace Common.Plugin
{
    public interface IPluginHelper
    {
        bool IsExternalEditor { get; }

        bool IsSilentStart { get; }

        PluginEnum CurrentPlugin { get; }

        bool IsPluginMode { get; }

        IList<PluginEnum> Plugins { get; }

        /// <summary>
        /// The caller supplies the IPathsProvider, so the helper does not hold one itself.
        /// </summary>
        void HandleSilentStartup(IPathsProvider pathProvider);

        bool CheckForAllowRotation();

        bool IsPhotoshopPlugin();

        bool IsPluginEnabled(PluginEnum plugin);

        string GetPluginIdArgument(PluginEnum plugin);
    }
}
