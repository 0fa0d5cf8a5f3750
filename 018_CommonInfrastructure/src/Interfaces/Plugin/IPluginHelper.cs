/*
 * Plugin-mode state for the running app: which plugin and extension type are active, which plugins
 * are enabled, and the list of image paths. InitExtension takes a list of argument strings. Export
 * is covered by ExportExecuted, the ExecutedPluginExport event and a settable IsExportCompleted
 * flag, alongside a settable IsSilentMode flag.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums.Plugin;

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginHelper
    {
        event Action ExecutedPluginExport;

        bool IsExternalEditor { get; }

        PluginEnum CurrentPlugin { get; }

        bool IsPluginMode { get; }

        IList<PluginEnum> Plugins { get; }

        bool CheckForAllowRotation();
        bool IsPhotoshopPlugin();
        bool IsPluginEnabled(PluginEnum plugin);
        string GetPluginIdArgument(PluginEnum plugin);

        void ExportExecuted();
        void InitExtension(List<string> args);

        bool IsExportCompleted { get; set; }

        bool IsSilentMode { get; set; }

        ExtensionType ExtensionType { get; }

        List<string> ImagePathsList { get; }
    }
}
