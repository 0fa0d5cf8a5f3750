/*
 * Manages plugins for the host. Initialize takes a read-only collection of arguments. Mode flags
 * and the original, result and smart-object paths are exposed as read-only properties, and
 * PluginStateChanged carries a bool. Extra PS plugins are listed in three groups and applied by
 * title and path.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Interfaces.ViewModels;

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginManager
    {
        string PsExtension { get; }
        bool IsPluginMode { get; }
        bool IsSmartObjectMode { get; }
        /// <summary>
        /// The last selected extra plugin title and path can be set alongside this scheduled-export
        /// flag.
        /// </summary>
        bool IsExportToExtraPsPluginScheduled { get; set; }
        string LastSelectedExtraPsPluginTitle { get; set; }
        string LastSelectedExtraPsPluginPath { get; set; }
        string ResultPath { get; }
        string OriginalImagePath { get; }
        string OriginalImageName { get; }
        string SmartObjectDocumentPath { get; }
        bool DisplayDialog { get; }

        event EventHandler<bool> PluginStateChanged;

        void Initialize(IReadOnlyCollection<string> arguments);        
        void ImportImage(string fullFilePath);
        IEnumerable<IPlugin> GetPluginCollection();
        void CheckPluginsUpdate();

        /// <summary>
        /// The primary, secondary and recent lists are each returned by their own method.
        /// </summary>
        IList<string> GetExtraPsPluginsPrimary();
        IList<string> GetExtraPsPluginsSecondary();
        IList<string> GetExtraPsPluginsRecent();

        bool HandleNotInstalledPrimaryPlugin(string pluginTitle);

        /// <summary>
        /// Applies the PS plugin named by title and plugin path to the given path and returns a
        /// bool.
        /// </summary>
        bool ApplyPsPlugin(string path, string pluginTitle, string pluginPath);
    }
}
