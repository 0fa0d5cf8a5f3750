/*
 * Wraps one plugin for display in a list. The name comes from the plugin's display name, the icon
 * from a pack resource named after its runtime type, and CanInstall and IsInstalled mirror the
 * plugin's own answers. Install and Uninstall forward to the plugin and then re-read IsInstalled.
 * The browse command lets the user pick a host executable and refreshes both flags afterwards.
 * Property setters raise change notifications only when the value actually changes.
 */
using Common.Files.Helpers;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM;
using Common.Plugin.Plugins;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace Common.Plugin.ViewModels
{
	internal class PluginItemViewModel : ObservableItem
	{
		private readonly IPlugin _plugin;
		private bool _canInstall;
		private bool _isInstalled;
		private string _name;
		private BitmapImage _image;

		private const string _imageSourceConst = "pack://application:,,,/Common.Plugin;component/Resources/{0}.png";

		private readonly OpenFileDialog _openFileDialog;
		private DelegateCommand _browseApplicationPathCommand;

		private PluginItemViewModel(IPlugin plugin)
		{
			_plugin = plugin;
			Name = _plugin.DisplayName;
			// For a LightroomPlugin, this loads Resources/LightroomPlugin.png from the
			// Common.Plugin assembly. A failed load is logged and leaves Image null.
			Image = GetResourceByItemName(_plugin.GetType().Name);
			InitPluginVariableProperties();
			_openFileDialog = FileDialogHelper.CreateOpenFileDialog(".exe");
		}

		private void InitPluginVariableProperties()
		{
			CanInstall = _plugin.CanInstall();
			IsInstalled = _plugin.IsInstalled();
		}

		public bool CanInstall
		{
			get => _canInstall;
			set
			{
				if (_canInstall != value)
				{
					_canInstall = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool IsInstalled
		{
			get => _isInstalled;
			set
			{
				if (_isInstalled != value)
				{
					_isInstalled = value;
					RaisePropertyChanged();
				}
			}
		}

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
				{
					_name = value;
					RaisePropertyChanged();
				}
			}
		}

		public BitmapImage Image
		{
			get => _image;
			set
			{
				if (!ReferenceEquals(_image, value))
				{
					_image = value;
					RaisePropertyChanged();
				}
			}
		}

		/// <summary>
		/// The command is created on first access and reused afterwards.
		/// </summary>
		public DelegateCommand BrowseApplicationPathCommand => _browseApplicationPathCommand ?? (_browseApplicationPathCommand = new DelegateCommand(BrowseApplicationPathCommandExecute));

		internal void Uninstall()
		{
			_plugin.Uninstall();
			IsInstalled = _plugin.IsInstalled();
		}

		internal void Install()
		{
			_plugin.Install();
			// Only IsInstalled is refreshed here; CanInstall keeps its earlier value until a
			// browse succeeds.
			IsInstalled = _plugin.IsInstalled();
		}

		internal static IEnumerable<PluginItemViewModel> GenerateCollection(IEnumerable<IPlugin> pluginCollection)
		{
			var result = new List<PluginItemViewModel>();
			// A null collection yields an empty list rather than an exception.
			if (pluginCollection == null)
			{
				return result;
			}

			foreach (var item in pluginCollection)
			{
				result.Add(GenerateItem(item));
			}

			return result;
		}

		private static PluginItemViewModel GenerateItem(IPlugin plugin)
		{
			var pluginItem = new PluginItemViewModel(plugin);
			return pluginItem;
		}

		private static BitmapImage GetResourceByItemName(string itemName)
		{
			var uriAsString = string.Format(_imageSourceConst, itemName);

			try
			{
				return new BitmapImage(new Uri(uriAsString, UriKind.Absolute));
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
			}

			return null;
		}

		private void BrowseApplicationPathCommandExecute()
		{
			if (_openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Cancelling the dialog changes nothing. A chosen file becomes the saved host
				// path, which can change the plugin's targets and both flags.
				_plugin.SetApplicationPath(_openFileDialog.FileName);
				InitPluginVariableProperties();
			}
		}
	}
}
