/*
 * Starts an installed desktop application whose name contains the given text, compared
 * case-insensitively. LaunchApp first searches Start Menu shortcuts, then the machine-wide
 * uninstall entries in the registry. The first match that starts ends the search, so no later
 * source is tried. An exception in one folder or registry view is logged at info level, and the
 * search moves on to the next location.
 */
using Common.Infrastructure.Logics.Loggers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Common.Plugin.Helpers
{
    public static class HostAppLauncher
    {
        /// <summary>
        /// Opened under HKEY_LOCAL_MACHINE only, so per-user uninstall entries are never searched.
        /// </summary>
        private const string UninstallRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string DisplayNameKey = "DisplayName";
        private const string InstallLocationKey = "InstallLocation";
        private const string ExeExtension = ".exe";

        /// <summary>
        /// Try to find and start an app by its name.
        /// If user renamed an app, then it can't find it.
        /// </summary>
        /// <param name="appName"></param>
        /// <returns>True if start was successfull (maybe it 'hangs' too, who knows)</returns>
        public static bool LaunchApp(string appName)
        {
            // Shortcuts are tried before the registry, so a matching shortcut wins even when a
            // registry entry would also match.
            if (LaunchFromStartMenu(appName)) return true;
            if (LaunchFromRegistry(appName)) return true;

            return false;
        }

        private static bool LaunchFromStartMenu(string hostAppName)
        {
            // The all-users Start Menu is searched before the current user's Start Menu.
            string[] searchStartMenuPaths = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu),
                Environment.GetFolderPath(Environment.SpecialFolder.StartMenu)
            };

            foreach (var startMenuPath in searchStartMenuPaths)
            {
                try
                {
                    // The search is recursive, so any exception while listing, such as access
                    // denied in one subfolder, drops the whole folder and the next one is tried.
                    string[] shortcutFiles = Directory.GetFiles(startMenuPath, "*.lnk", SearchOption.AllDirectories);

                    foreach (string shortcutPath in shortcutFiles)
                    {
                        // This is a substring match, so "Editor" also matches "Photo Editor
                        // Pro.lnk". The first match in enumeration order is started.
                        if (Path.GetFileNameWithoutExtension(shortcutPath).Contains(hostAppName, StringComparison.OrdinalIgnoreCase))
                        {
                            // Shell execution is required for the shell to resolve a .lnk file to
                            // its target.
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = shortcutPath,
                                UseShellExecute = true
                            });
                            // True only means that Process.Start returned. The started process is
                            // not waited on or checked.
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Info($"Error attempting to start app '{hostAppName}' from Start Menu in {startMenuPath}: {ex.Message}");
                }
            }

            return false;
        }

        private static bool LaunchFromRegistry(string hostAppName)
        {
            // Both views are read because 32-bit and 64-bit installers register under separate
            // views of the same path.
            var registryHives = new List<(RegistryHive Hive, string Path, RegistryView View)>
            {
                (RegistryHive.LocalMachine, UninstallRegistryPath, RegistryView.Registry32),
                (RegistryHive.LocalMachine, UninstallRegistryPath, RegistryView.Registry64)
            };

            foreach (var (hive, basePath, view) in registryHives)
            {
                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                    using (var uninstallKey = baseKey.OpenSubKey(basePath))
                    {
                        // A missing uninstall key in this view skips to the next view.
                        if (uninstallKey == null) continue;

                        foreach (var subKeyName in uninstallKey.GetSubKeyNames())
                        {
                            using (var subKey = uninstallKey.OpenSubKey(subKeyName))
                            {
                                if (subKey == null) continue;

                                var displayName = subKey.GetValue(DisplayNameKey) as string;
                                if (string.IsNullOrWhiteSpace(displayName)) continue;

                                if (displayName.Contains(hostAppName, StringComparison.OrdinalIgnoreCase))
                                {
                                    var installLocation = subKey.GetValue(InstallLocationKey) as string;
                                    // Entries without an existing install folder are skipped, and
                                    // the search goes on with the next entry.
                                    if (string.IsNullOrWhiteSpace(installLocation) || !Directory.Exists(installLocation))
                                        continue;

                                    // Try to find the executable inside the install location
                                    string exeName = hostAppName + ExeExtension;
                                    // The display name needs only a partial match, but the
                                    // executable name must equal appName plus ".exe". For example,
                                    // "Editor" needs "Editor.exe" somewhere under the install
                                    // folder.
                                    string exePath = Directory.GetFiles(installLocation, exeName, SearchOption.AllDirectories)
                                                              .FirstOrDefault();

                                    if (!string.IsNullOrEmpty(exePath) && File.Exists(exePath))
                                    {
                                        Process.Start(new ProcessStartInfo
                                        {
                                            FileName = exePath,
                                            UseShellExecute = true
                                        });
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception here abandons the remaining entries of this view, and the next
                    // view is tried.
                    Log.Info($"Error accessing registry key {basePath} in hive {hive}: {ex.Message}");
                }
            }

            return false;
        }
    }
}
