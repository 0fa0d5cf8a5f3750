/*
 * Reads the host's version subkeys under HKLM and turns them into plug-in folders to install into.
 * Only version keys that carry an ApplicationPath value count as registered. Each one gives its
 * PluginPath, or ApplicationPath plus Plug-ins when PluginPath is empty. A saved host executable
 * path replaces the registry lookup.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Common.Plugin.Models
{
    /// <summary>
    /// Finds the installed host versions in the registry and the plug-in folders to copy into.
    /// </summary>
    internal class PhotoshopPluginModel
    {
        private const string PluginsFolderName = "Plug-ins";
        private const string ApplicationPathValue = "ApplicationPath";
        private const string PluginPathValue = "PluginPath";

        protected string AppName { get; private set; }

        /// <summary>
        /// Virtual, so a derived model can run the same lookup against another host's key.
        /// </summary>
        protected virtual string HostRegistryPath => @"SOFTWARE\Adobe\Photoshop";

        public void Init(string appName)
        {
            AppName = appName;
        }

        public bool IsHostAppRegistered()
        {
            return GetRegisteredVersionKeys().Count > 0;
        }

        /// <summary>
        /// With a saved host path, its Plug-ins folder; else the plug-in folder of every
        /// registered version.
        /// </summary>
        public List<string> GetPathsToInstallPlugins(string appPath)
        {
            var result = new List<string>();
            // A saved executable path gives its own folder plus Plug-ins, and that folder's
            // existence is not checked here, unlike in the registry branch below.
            if (!string.IsNullOrEmpty(appPath) && File.Exists(appPath))
            {
                result.Add(Path.Combine(Path.GetDirectoryName(appPath), PluginsFolderName));
                return result;
            }

            foreach (var versionKey in GetRegisteredVersionKeys())
            {
                // The keys returned by GetRegisteredVersionKeys are still open, so each one is
                // disposed here after use.
                using (versionKey)
                {
                    var pluginPath = versionKey.GetValue(PluginPathValue) as string;
                    var applicationPath = versionKey.GetValue(ApplicationPathValue) as string;
                    if (string.IsNullOrEmpty(pluginPath) && !string.IsNullOrEmpty(applicationPath))
                    {
                        pluginPath = Path.Combine(applicationPath, PluginsFolderName);
                    }

                    // Only existing folders are kept, and a folder listed by two versions is added
                    // once.
                    if (!string.IsNullOrEmpty(pluginPath) && Directory.Exists(pluginPath) && !result.Contains(pluginPath))
                    {
                        result.Add(pluginPath);
                    }
                }
            }

            return result;
        }

        private List<RegistryKey> GetRegisteredVersionKeys()
        {
            var result = new List<RegistryKey>();
            // The registry is not read off Windows, so both public methods see no registered
            // versions there.
            if (!OperatingSystem.IsWindows())
            {
                return result;
            }

            using (var hostKey = Registry.LocalMachine.OpenSubKey(HostRegistryPath))
            {
                if (hostKey == null)
                {
                    return result;
                }

                foreach (var versionName in hostKey.GetSubKeyNames())
                {
                    var versionKey = hostKey.OpenSubKey(versionName);
                    // Keys without ApplicationPath are disposed at once; the kept keys stay open
                    // after the parent key's using block and are returned.
                    if (versionKey?.GetValue(ApplicationPathValue) != null)
                    {
                        result.Add(versionKey);
                    }
                    else
                    {
                        versionKey?.Dispose();
                    }
                }
            }

            return result;
        }
    }
}
