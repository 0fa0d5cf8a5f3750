/*
 * Installs the bundled .8bf filter into the host's plugin folders, following the same flow as
 * PhotoshopPlugin but storing the host path in Settings.PsElementsPath and asking a
 * PsElementsPluginModel for the target folders. Target paths come from the saved host path. The
 * plugin counts as installed only when every target holds the file, and an update is offered when
 * an installed copy's hash is not among the bundled file's hashes.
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
	internal class PsElementsPlugin : BasePlugin
	{
		private readonly IApplicationInfo _applicationInfo;
		private readonly RegistryHelper _registryHelper;

		protected List<string> _targetPaths;
		/// <summary>
		/// Declared as PhotoshopPluginModel, but the constructor assigns a PsElementsPluginModel,
		/// whose methods supply the target folders and the registration check used here.
		/// </summary>
		private readonly PhotoshopPluginModel _psPluginModel;

		private string _pluginFile;
		private string _sourcePath;

		internal List<string> PluginsPathes { get; private set; }

		public PsElementsPlugin(RegistryHelper registryHelper, IApplicationInfo applicationInfo, ICommonSettings settings)
			: base(applicationInfo, settings, PluginEnum.PsElements, "Adobe", "Adobe Photoshop Elements", false)
		{
			_applicationInfo = applicationInfo;
			_registryHelper = registryHelper.OrThrowIfNull(nameof(registryHelper));
			_psPluginModel = new PsElementsPluginModel();
			_psPluginModel.Init(applicationInfo.AppName);
			_targetPaths = new List<string>();
			DetectPluginFile();
			// DetectPluginFile must run first, because InitTargetPathes builds nothing until the
			// bundled file name is known.
			InitTargetPathes();
		}

		public override void SetApplicationPath(string fileName)
		{
			Settings.PsElementsPath = fileName;
			InitTargetPathes();
		}

		protected override List<string> GetCurrentPluginFilesHashes()
		{
			var result = new List<string>();

			// This yields at most one hash: the bundled file's, or none when it was not found.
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

			var existingFiles = _targetPaths.Where(File.Exists);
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
			// At least one target path is enough; the base class's enabled and registration checks
			// are not used here.
			return _targetPaths.Count > 0;
		}

		public override bool IsHostAppRegistered()
		{
			return _psPluginModel.IsHostAppRegistered();
		}

		public override bool IsInstalled()
		{
			// Requires a non-empty target list, since All is true on an empty list.
			return _targetPaths.Count > 0 && _targetPaths.All(File.Exists);
		}

		public override void Install()
		{
			if (!File.Exists(_sourcePath) ||
				_targetPaths.Count == 0)
			{
				return;
			}

			try
			{
				// An UnauthorizedAccessException from any copy asks for an administrator restart,
				// and targets after the failing one are not written.
				_registryHelper.CheckSydalinRegKey();
				foreach (var targetPath in _targetPaths)
				{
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
			// Proceeds only when IsInstalled holds, that is, when every target file exists.
			if (!IsInstalled())
			{
				return;
			}

			try
			{
				foreach (var targetPath in _targetPaths)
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
			// For app name "Photo Editor 2.0", the argument after the marker, D:\pics\a.jpg,
			// becomes D:\pics\a_PhotoEditor20-edit.jpg in the same folder.
			var indexOfParam = args.IndexOf(_targetName);
			var result = args[indexOfParam + 1];

			var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(result);
			var spacelessAppName = _appName.Replace(" ", "");
			spacelessAppName = spacelessAppName.Replace(".", "");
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
			return Settings.PsElementsPath;
		}

		private void InitTargetPathes()
		{
			if (string.IsNullOrEmpty(_pluginFile))
			{
				return;
			}

			var appPath = GetSavedApplicationPath();
			// Target folders depend on the saved executable path, so changing the path reruns
			// this and replaces the old targets.
			PluginsPathes = _psPluginModel.GetPathsToInstallPlugins(appPath);
			_targetPaths.Clear();
			foreach (var item in PluginsPathes)
			{
				_targetPaths.Add(Path.Combine(item, _pluginFile));
			}
		}

		private void DetectPluginFile()
		{
			var searchedFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.8bf", SearchOption.AllDirectories);

			// Spaces are removed but dots are kept. The first .8bf file anywhere below the base
			// directory whose full path contains that text is used.
			var appName = _applicationInfo.AppName.Replace(" ", "");
			var detectedFileFullPath = searchedFiles?.FirstOrDefault(x => x.Contains(appName));

			if (detectedFileFullPath == null)
			{
				return;
			}

			_pluginFile = Path.GetFileName(detectedFileFullPath);
			_sourcePath = detectedFileFullPath;
		}
	}
}
