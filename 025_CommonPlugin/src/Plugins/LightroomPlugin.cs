/*
 * Installs a host plugin folder and external editor presets into the user's roaming application
 * data, copying bundled scripts with placeholders filled in from the application name and
 * executable path. The host counts as registered when a registry key named by the plugin marker
 * exists under the manufacturer key. A saved host path that exists on disk also allows
 * installation. When the host starts the application, the arguments carry Base64-encoded paths:
 * one for the result and one for a file into which ImportImage writes the image path. Update
 * detection rebuilds the scripts in a scratch folder and compares their hashes with the installed
 * copies.
 */
using Common.Files;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Enums;
using Common.Plugin.Helpers;
using Common.Settings;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity;

namespace Common.Plugin.Plugins
{
	internal class LightroomPlugin : BasePlugin
	{
		private string _appData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		private string _appPath;
		private string _presetPath;

		private string _targetPluginPath;
		private string _targetExternalEditorsPresetsPath;
		private string _importPathContainer;

		/// <summary>
		/// Scripts and presets are read from folders beside the running assembly, and their
		/// relative layout is mirrored into the target folders by plain string replacement of this
		/// prefix.
		/// </summary>
		private string _sourcePluginPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginData/PluginScripts");
		private string _sourceExternalEditorsPresets => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginData/ExternalEditorsPresets");

		private readonly IPathsProvider _pathsProvider;

		private RegistryKey _targetRegistry;

		public LightroomPlugin(IPathsProvider pathsProvider, IApplicationInfo applicationInfo, ICommonSettings settings)
			: base(applicationInfo, settings, PluginEnum.Lightroom, "Adobe", "Adobe Lightroom Classic CC", true)
		{
			_pathsProvider = pathsProvider;
			InitializePath();
		}

		public override void SetApplicationPath(string fileName)
		{
			Settings.LightroomPath = fileName;
		}

		protected override List<string> GetCurrentPluginFilesHashes()
		{
			var result = new List<string>();
            // The scratch folder is wiped first. An IOException from that delete is ignored, and
            // CreateDirectory then leaves whatever remains in place.
            var tmpDirectoryPath = Path.Combine(IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder(), "tmp");
            if (Directory.Exists(tmpDirectoryPath))
            {
                try
                {
                    Directory.Delete(tmpDirectoryPath, true);
                }
                catch (IOException)
                {

                }
            }
            Directory.CreateDirectory(tmpDirectoryPath);
            var dirs = Directory.GetDirectories(_sourcePluginPath, "*", SearchOption.AllDirectories);
			foreach (var dir in dirs)
			{
				var currentPath = dir.Replace(_sourcePluginPath, tmpDirectoryPath);
				if (!Directory.Exists(currentPath))
				{
					Directory.CreateDirectory(currentPath);
				}
			}

			var files = Directory.GetFiles(_sourcePluginPath, "*.*", SearchOption.AllDirectories);
			foreach (var item in files)
			{
				var currentPath = item.Replace(_sourcePluginPath, tmpDirectoryPath);
				// Each scratch file is hashed and deleted right away, so only hashes are kept. The
				// third argument is the same relative path under the installed plugin folder.
				ReplacePlaceholders(item, currentPath, item.Replace(_sourcePluginPath, _targetPluginPath));

				var hash = EncodingHelper.GetFileHash(currentPath);
				result.Add(hash);
				File.Delete(currentPath);
			}

			Directory.Delete(tmpDirectoryPath, true);

			return result;
		}

		protected override List<string> GetInstalledPluginFilesHashes()
		{
			var result = new List<string>();
			if (!IsInstalled())
			{
				return result;

			}

			var files = Directory.GetFiles(_targetPluginPath, "*.*", SearchOption.AllDirectories);
			foreach (var item in files)
			{
				var hash = EncodingHelper.GetFileHash(item);
				result.Add(hash);
			}

			return result;
		}

		public override bool CanInstall()
		{
			// Either an existing saved host executable or an enabled plugin with a registry entry
			// is enough. The saved path alone skips the enabled check.
			var result = !string.IsNullOrEmpty(GetSavedApplicationPath()) && File.Exists(GetSavedApplicationPath());
			return result || base.CanInstall();
		}

		public override bool IsHostAppRegistered()
		{
			return _targetRegistry != null;
		}

		public override void ImportImage(string path)
		{
			// The container path is set only when the host passed -MPImportResPath; without it,
			// the image path is dropped.
			if (string.IsNullOrEmpty(_importPathContainer))
			{
				return;
			}
			File.WriteAllText(_importPathContainer, path);
		}

		public override bool IsInstalled()
		{
			return Directory.Exists(_targetPluginPath);
		}

		public override bool Initialize(IEnumerable<string> args)
		{
			return base.Initialize(args);
		}

		public override void Install()
		{
			// Directories are created before files, walking the source tree so that every nested
			// folder exists when its files are written.
			SafeCreateDirectory(_targetPluginPath);

			var dirs = Directory.GetDirectories(_sourcePluginPath, "*", SearchOption.AllDirectories);
			foreach (var dir in dirs)
			{
				var currentPath = dir.Replace(_sourcePluginPath, _targetPluginPath);
				SafeCreateDirectory(currentPath);
			}

			var files = Directory.GetFiles(_sourcePluginPath, "*.*", SearchOption.AllDirectories);
			foreach (var item in files)
			{
				var currentPath = item.Replace(_sourcePluginPath, _targetPluginPath);
				ReplacePlaceholders(item, currentPath);
			}

			var sourceFiles = Directory.GetFiles(_sourceExternalEditorsPresets, "*.lrtemplate", SearchOption.AllDirectories);
			foreach (var item in sourceFiles)
			{
				var currentPath = item.Replace(_sourceExternalEditorsPresets, _targetExternalEditorsPresetsPath);
				// Presets go into a shared host folder, so the helper adds a prefix to each file
				// name. DeleteExternalEditorsPresets removes only files carrying those prefixed
				// names.
				ReplacePlaceholders(item, ExternalEditorPresetsHelper.AddPrefixToTargetPresetFile(currentPath));
			}
		}

		public override void Uninstall()
		{
			try
			{
				// If this delete throws, the preset cleanup below is skipped and the exception is
				// only logged.
				Directory.Delete(_targetPluginPath, true);
				DeleteExternalEditorsPresets();
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
			}
		}

		private void DeleteExternalEditorsPresets()
		{
			var sourceExternalEditorsPresetFiles = Directory.GetFiles(_sourceExternalEditorsPresets, "*.lrtemplate", SearchOption.AllDirectories)
						.Select(x => ExternalEditorPresetsHelper.GetFileNameWithPrefix(x));

			// Only files directly in the presets folder are checked, matched by file name against
			// the prefixed source names.
			var removedFiles = Directory.GetFiles(_targetExternalEditorsPresetsPath).Where(x => sourceExternalEditorsPresetFiles.Contains(Path.GetFileName(x)));

			foreach (var item in removedFiles)
			{
				File.Delete(item);
			}
		}

		protected override string GetSavedApplicationPath()
		{
			return Settings.LightroomPath;
		}

		public override string GetResultPath(List<string> args)
		{
			// Without the flag, an empty path is returned. Otherwise the following argument is
			// decoded from Base64 as UTF-8 text.
			if (!args.Contains("-MPResPath"))
			{
				return string.Empty;
			}

			var indexOfParam = args.IndexOf("-MPResPath");
			var pathHash = args.ElementAt(indexOfParam + 1);
			var result = EncodingHelper.Base64ToUtf8(pathHash);
			return result;
		}

		protected override void OnPluginDetected(IEnumerable<string> args)
		{
			base.OnPluginDetected(args);
			SetImportPathContainer(args);
		}

		protected override void InitHostAppRegistrationInfo()
		{
			var localMashine = Registry.LocalMachine;
			var software = localMashine.OpenSubKey("Software");

			var adobe = software?.OpenSubKey(_targetManufacter);
			// When the direct key is absent, this falls back to Software\Policies under the same
			// manufacturer name. Any missing level leaves the result null, which
			// IsHostAppRegistered reports as not registered.
			adobe ??= software?.OpenSubKey("Policies")?.OpenSubKey(_targetManufacter);

			var lrExporter = adobe?.OpenSubKey(_targetName);
			_targetRegistry = lrExporter;
		}

		private void InitializePath()
		{
			// For app name "Photo Editor 2.0", the folder becomes PhotoEditor20Export.lrplugin
			// under the host's Modules folder in roaming application data.
			var appName = _appName.Replace(" ", "");
			appName = appName.Replace(".", "");

			var pluginFolderName = $"{appName}Export.lrplugin";
			_targetPluginPath = _appData + "/Adobe/Lightroom/Modules/" + pluginFolderName;
			_targetExternalEditorsPresetsPath = _appData + "/Adobe/Lightroom/External Editor Presets/";
			// Backslashes are doubled before the path is placed into scripts, so C:\App\a.exe is
			// written as C:\\App\\a.exe.
			_appPath = _pathsProvider.GetAppExeFullPath().Replace("\\", "\\\\");

			_presetPath = Path.Combine(_appData, _appName, "presets.xml");
		}

		private void SetImportPathContainer(IEnumerable<string> args)
		{
			if (!args.Contains("-MPImportResPath"))
			{
				return;
			}

			var indexOfParam = args.ToList().IndexOf("-MPImportResPath");
			var pathHash = args.ElementAt(indexOfParam + 1);
			_importPathContainer = EncodingHelper.Base64ToUtf8(pathHash);
		}

		private void SafeCreateDirectory(string path)
		{
			if (Directory.Exists(path))
			{
				return;
			}

			try
			{
				Directory.CreateDirectory(path);
			}
			catch (UnauthorizedAccessException)
			{
				// On access denial, the user is asked to restart with administrator rights and the
				// directory is not created. Other errors are only logged.
				AskAdminPermission();
				return;
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
			}
		}

		private void ReplacePlaceholders(string sourceFile, string targetFile, string installedFile = null)
		{
			var content = File.ReadAllText(sourceFile);
			// An empty source file writes nothing to the target.
			if (string.IsNullOrEmpty(content))
			{
				return;
			}

			content = content.Replace("<appName>", _appName);
			content = content.Replace("<pluginPath>", _appPath);

			var appName = _appName.Replace(" ", "");
			appName = appName.Replace(".", "");
			content = content.Replace("<spacelessAppName>", appName);

			// Each install gets a fresh GUID. The update check's scratch copy takes the one that the
			// installed copy holds in the same place, so an unchanged script hashes the same.
			var guid = Guid.NewGuid().ToString();
			var guidIndex = content.IndexOf("<GUID>", StringComparison.Ordinal);
			if (guidIndex >= 0 && File.Exists(installedFile))
			{
				var installedContent = File.ReadAllText(installedFile);
				// The borrowed value is taken at the same character offset that the placeholder
				// has after the earlier replacements, and it is 36 characters long, the length of
				// a GUID string. A shorter installed file keeps the new GUID.
				if (installedContent.Length >= guidIndex + guid.Length)
				{
					guid = installedContent.Substring(guidIndex, guid.Length);
				}
			}
			content = content.Replace("<GUID>", guid);

			try
			{
				File.WriteAllText(targetFile, content);
			}
			catch (UnauthorizedAccessException)
			{
				AskAdminPermission();
				return;
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
			}
		}
	}
}
