using Common.Infrastructure.Data;
using System.Collections.Generic;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Enums.Plugin;
using Common.Plugin;

namespace Common.Plugin.Plugins
{
    /// <summary>
    /// Real (not fake) 'Visual Studio'/'Android Studio' adapter for Common.Plugin.Core in Adobe plugin's project.
    /// Required to have common names of methods/fields/properties as in Common.Plugin.Core.BasePlugin.cs
    /// </summary>
    internal abstract class BasePluginAdapter : BasePlugin
    {
        /// <summary>
        /// Constructor for Adobe version (<see cref="Plugin.PluginEnum"/>).
        /// </summary>
        protected BasePluginAdapter(IApplicationInfo applicationInfo, PluginEnum id, IPluginHelper pluginHelper)
            : base(applicationInfo, null, id, null, pluginHelper, null, null, null, null, null)
        {
        }

        /// <summary>
        /// Sets full path to put opened files to host application.
        /// </summary>
        /// <param name="fileName"></param>
        public override void SetApplicationPath(string? fileName)
        {
        }

        /// <summary>
        /// Puts image to host app.
        /// </summary>
        /// <param name="fullFilePath"></param>
        public override void ImportImage(string fullFilePath)
        {
        }

        /// <summary>
        /// Nothing is installed here, so installation does nothing and never fails.
        /// </summary>
        public override void Install()
        {
        }

        /// <summary>
        /// Refresh cache of plugin files.
        /// </summary>
        /// <returns></returns>
        public override bool Update()
        {
            // Reports success because there is no plugin file cache to refresh.
            return true;
        }

        /// <summary>
        /// True if plugin is present in file/registry.
        /// </summary>
        public override bool IsInstalled()
        {
            // Always false, as this adapter has nothing placed in files or the registry to detect.
            return false;
        }

        /// <summary>
        /// Nothing was installed, so uninstalling leaves nothing to remove.
        /// </summary>
        public override void Uninstall()
        {
        }

        /// <summary>
        /// True, if host application is file-registered in the system.
        /// </summary>
        public override bool IsHostAppRegistered()
        {
            // Always false; callers cannot rely on a file registration check for this adapter.
            return false;
        }

        /// <summary>
        /// Gets saved path of plugin.
        /// </summary>
        protected override string GetSavedApplicationPath()
        {
            // An empty string stands for "no saved path"; callers must not treat it as a usable
            // location.
            return string.Empty;
        }

        /// <summary>
        /// Gets hashes of plugin's cached files.
        /// </summary>
        protected override List<string> GetCurrentPluginFilesHashes()
        {
            // Empty list, so there are no cached file hashes to compare against installed ones.
            return new List<string>();
        }

        /// <summary>
        /// Get hashes of plugin's installed.
        /// </summary>
        protected override List<string> GetInstalledPluginFilesHashes()
        {
            // Empty list, matching the cached side, so the two hash sets always agree.
            return new List<string>();
        }
    }
}
