/*
 * Installs a single bundled .8bf filter file, found by name under the application's base
 * directory, into every plugin folder that the model reports for the saved host path. Target paths
 * are rebuilt whenever that path changes, and the plugin counts as installed only when the file is
 * at every target. Update checks compare the hash of the bundled file with the hashes of the
 * installed copies. The result path is derived from the file name that the host passes after the
 * plugin marker.
 */
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Enums;
using Common.Plugin.Helpers;
using Common.Plugin.Models;
using Common.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.Plugin.Plugins
{
	internal class PhotoshopPlugin : BasePlugin
	{
		private readonly IApplicationInfo _applicationInfo;

		/// <summary>
		/// Holds the full target file paths, one per plugin folder. It stays empty until a bundled
		/// file is found and the model returns folders.
		/// </summary>
		protected List<string> _targetPathes;
		private readonly PhotoshopPluginModel _psPluginModel;

		private string _pluginFile;
		private string _sourcePath;

		private RegistryHelper _registryHelper;

		internal List<string> PluginsPathes { get; private set; }

		public PhotoshopPlugin(RegistryHelper registryHelper, IApplicationInfo applicationInfo, ICommonSettings settings)
			: base(applicationInfo, settings, PluginEnum.Photoshop, "Adobe", "Adobe Photoshop", false)
		{
			_applicationInfo = applicationInfo;
			_registryHelper = registryHelper.OrThrowIfNull(nameof(registryHelper));
			_psPluginModel = new PhotoshopPluginModel();
			_psPluginModel.Init(applicationInfo.AppName);
			_targetPathes = new List<string>();
			DetectPluginFile();
			InitTargetPathes();
		}

		public override void SetApplicationPath(string fileName)
		{
			Settings.PhotoshopPath = fileName;
			InitTargetPathes();
		}

		protected override List<string> GetCurrentPluginFilesHashes()
		{
			var result = new List<string>();

			if (File.Exists(_sourcePath))
			{
				var hash = EncodingHelper.GetFileHash(_sourcePath);
				result.Add(hash);
			}

			return result;
		}

		protected override List<string> GetInstalledPluginFilesHashes()
		{
			var result = new List<string>();

			if (!IsInstalled())
			{
				return result;
			}

			var existingFiles = _targetPathes.Where(File.Exists);
			foreach (var targetPath in existingFiles)
			{
				var hash = EncodingHelper.GetFileHash(targetPath);
				result.Add(hash);
			}

			return result;
		}

		public override void ImportImage(string fullFilePath)
		{
		}

		public override bool Initialize(IEnumerable<string> args)
		{
			return base.Initialize(args);
		}

		public override bool CanInstall()
		{
			// Installation depends only on having target paths; the base class's enabled flag and
			// registry check are not consulted.
			return _targetPathes.Count > 0;
		}

		public override bool IsHostAppRegistered()
		{
			return _psPluginModel.IsHostAppRegistered();
		}

		public override bool IsInstalled()
		{
			// Every target must hold the file, so a copy present in only some folders counts as
			// not installed.
			return _targetPathes.Count > 0 && _targetPathes.All(File.Exists);
		}

		public override void Install()
		{
			if (!File.Exists(_sourcePath) ||
				_targetPathes.Count == 0)
			{
				return;
			}

			try
			{
				// This runs before any copy. An exception here or in a copy ends the loop, leaving
				// later targets untouched.
				_registryHelper.CheckSydalinRegKey();
				foreach (var targetPath in _targetPathes)
				{
					// Existing files are overwritten, which is how a changed bundled file replaces
					// older installed copies.
					File.Copy(_sourcePath, targetPath, true);
				}
			}
			catch (UnauthorizedAccessException)
			{
				AskAdminPermission();
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
			}
		}

		public override void Uninstall()
		{
			// Returns without deleting anything unless every target file exists.
			if (!IsInstalled())
			{
				return;
			}

			try
			{
				foreach (var targetPath in _targetPathes)
				{
					File.Delete(targetPath);
				}
			}
			catch (UnauthorizedAccessException)
			{
				AskAdminPermission();
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
			}
		}

		public override string GetResultPath(List<string> args)
		{
			// The edited file's path is the argument that follows the plugin marker.
			var indexOfParam = args.IndexOf(_targetName);
			var result = args[indexOfParam + 1];

			var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(result);
			var spacelessAppName = _appName.Replace(" ", "");
			spacelessAppName = spacelessAppName.Replace(".", "");
			// For app name "Photo Editor 2.0", C:\img\photo.tif becomes
			// C:\img\photo_PhotoEditor20-edit.tif; only the file name changes, not its folder.
			var tailtFileName = string.Format("{0}_{1}-edit", fileNameWithoutExtension, spacelessAppName);
			result = Path.Combine(Path.GetDirectoryName(result), tailtFileName + Path.GetExtension(result));
			return result;
		}

		protected override void OnPluginDetected(IEnumerable<string> args)
		{
			base.OnPluginDetected(args);
		}

		protected override string GetSavedApplicationPath()
		{
			return Settings.PhotoshopPath;
		}

		private void InitTargetPathes()
		{
			if (string.IsNullOrEmpty(_pluginFile))
			{
				return;
			}

			var appPath = GetSavedApplicationPath();
			PluginsPathes = _psPluginModel.GetPathsToInstallPlugins(appPath);
			// Old targets are cleared before rebuilding, so a changed host path leaves no folders
			// from the previous one.
			_targetPathes.Clear();
			foreach (var item in PluginsPathes)
			{
				_targetPathes.Add(Path.Combine(item, _pluginFile));
			}
		}

		private void DetectPluginFile()
		{
			var searchedFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.8bf", SearchOption.AllDirectories);

			var appName = _applicationInfo.AppName.Replace(" ", "");
			// Picks the first .8bf file, searching all subfolders, whose full path contains the
			// app name with spaces removed but dots kept.
			var detectedFileFullPath = searchedFiles?.FirstOrDefault(x => x.Contains(appName));

			if (detectedFileFullPath == null)
			{
				// Without a match, the source and file name stay null, so no targets are built and
				// Install does nothing.
				return;
			}

			_pluginFile = Path.GetFileName(detectedFileFullPath);
			_sourcePath = detectedFileFullPath;
		}
	}
}
