/*
 * Serves as the shared base for host-application plugins. The constructor stores identity and
 * settings, then resolves the command-line marker for the plugin id. It then runs Init, which
 * clears a saved host path that no longer points to an existing file and loads host registration
 * data. Initialize switches the instance into plugin mode when that marker appears among the
 * arguments. CanUpdate compares hashes of the bundled files with those of the installed ones,
 * while derived classes supply the paths, install steps and hashing.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Plugin.Enums;
using Common.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common.Plugin.Plugins
{
	internal abstract class BasePlugin : IPlugin
	{
		private readonly PluginEnum _id;

		protected readonly string _targetName;
		protected readonly string _targetManufacter;
		protected readonly string _appName;

		protected bool _isPluginMode;

		protected ICommonSettings Settings { get; }

		protected BasePlugin(IApplicationInfo applicationInfo, ICommonSettings settings, PluginEnum id, string targetManufacter, string displayName, bool isCanCrop = true)
		{
			Settings = settings;
			_id = id;
			_targetName = PluginHelper.Instance.GetPluginIdArgument(_id);
			_targetManufacter = targetManufacter;
			DisplayName = displayName;
			IsCanCrop = isCanCrop;
			_appName = applicationInfo.AppName;

			// Init runs inside the base constructor, before any derived constructor body, so the
			// overrides it calls can rely only on fields this constructor has already set.
			Init();
		}

		public PluginEnum Id => _id;

		public string DisplayName { get; set; }

		public bool IsCanCrop { get; set; }

		public virtual bool CanInstall()
		{
			return PluginHelper.Instance.IsPluginEnabled(Id) && IsHostAppRegistered();
		}

		public bool CanUpdate()
		{
			var isCanUpdate = PluginHelper.Instance.IsPluginEnabled(Id) && IsInstalled();
			if (!isCanUpdate)
			{
				return false;
			}

			var currentHashes = GetCurrentPluginFilesHashes();

			var installedHashes = GetInstalledPluginFilesHashes();
			// An update is offered when at least one installed hash is absent from the current
			// hashes. Order is ignored, and an empty installed list yields no update.
			var result = installedHashes.All(currentHashes.Contains);
			return !result;
		}

		public virtual bool Initialize(IEnumerable<string> args)
		{
			if (args.Contains(_targetName))
			{
				OnPluginDetected(args);
			}
			return _isPluginMode;
		}

		public abstract string GetResultPath(List<string> args);

		public abstract void SetApplicationPath(string fileName);

		public abstract void ImportImage(string fullFilePath);

		public abstract void Install();

		public abstract bool IsInstalled();

		public abstract void Uninstall();

		public abstract bool IsHostAppRegistered();


		private void Init()
		{
			if (!File.Exists(GetSavedApplicationPath()))
			{
				SetApplicationPath(string.Empty);
			}
			InitHostAppRegistrationInfo();
		}

		protected virtual void OnPluginDetected(IEnumerable<string> args)
		{
			_isPluginMode = true;
		}

		protected virtual void InitHostAppRegistrationInfo()
		{ }

		protected abstract string GetSavedApplicationPath();
		protected abstract List<string> GetCurrentPluginFilesHashes();
		protected abstract List<string> GetInstalledPluginFilesHashes();

		protected void AskAdminPermission()
		{
			var text = "You need to run <AppName> as Administrator to install {0}. Application will restart and system may ask you Administrator password to perform this action.".Translate();
			ApplicationHelper.AskAdminPermission(string.Format(text, DisplayName));
		}
	}
}
