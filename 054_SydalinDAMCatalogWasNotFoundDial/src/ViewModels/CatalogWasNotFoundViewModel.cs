/*
 * Drives the catalog-not-found window. It fills the caption and message from translated templates
 * and exposes three window commands. The create and choose commands set CatalogFilePath and close
 * the window only when a path was actually obtained. Cancelling a picker leaves the dialog open.
 * Quit closes the window without setting a path, which the caller reads as a request to exit.
 */
using System.Windows;
using Common.Files.Helpers;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Infrastructure.Interfaces;
using Prism.Commands;
using System.Windows.Forms;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace Sydalin.DAM.CatalogWasNotFoundDialog.ViewModels
{
    internal class CatalogWasNotFoundViewModel : ObservableItem
	{
		/// <summary>
		/// Each template is translated once per instance. Here {0} receives the application name.
		/// </summary>
		private readonly string _captionStringFormat =
			Translate("{0} catalog was not found");

		/// <summary>
		/// Here {0} receives the path that could not be found.
		/// </summary>
		private readonly string _messageStringFormat =
			Translate("The catalog at location ({0}) could not be found. Would you like to locate an existing catalog or use the default one?");

		private readonly IDAMPathsProvider _pathsProvider;

		private DelegateCommand<Window> _chooseDifferentCatalogCommand;
		private DelegateCommand<Window> _createNewCatalogCommand;
		private DelegateCommand<Window> _quitCommand;
		private string _catalogFilePath;
		private string _caption;
		private string _message;

		public string CatalogFilePath
		{
			get => _catalogFilePath;
			set
			{
				_catalogFilePath = value;
				RaisePropertyChanged(nameof(CatalogFilePath));
			}
		}

		public string Caption
		{
			get => _caption;
			private set
			{
				_caption = value;
				RaisePropertyChanged(nameof(Caption));
			}
		}

		public string Message
		{
			get => _message;
			private set
			{
				_message = value;
				RaisePropertyChanged(nameof(Message));
			}
		}

		/// <summary>
		/// Each command is created on first access and then cached, so bindings always get the same
		/// instance.
		/// </summary>
		public DelegateCommand<Window> CreateNewCatalogCommand => _createNewCatalogCommand ??= new DelegateCommand<Window>(CreateNewCatalogCommandExecute);

		public DelegateCommand<Window> ChooseDifferentCatalogCommand => _chooseDifferentCatalogCommand ??= new DelegateCommand<Window>(ChooseDifferentCatalogCommandExecute);

		public DelegateCommand<Window> QuitCommand => _quitCommand ??= new DelegateCommand<Window>(QuitCommandExecute);

		public CatalogWasNotFoundViewModel(IDAMPathsProvider pathsProvider, string oldCatalogPath)
		{
			_pathsProvider = pathsProvider;
			Init(oldCatalogPath);
		}

		private void Init(string oldCatalogPath)
		{
			SetStrings(oldCatalogPath);
		}

		private void SetStrings(string oldCatalogPath)
		{
			Caption = string.Format(_captionStringFormat, ApplicationHelper.AppInfo.AppName);
			Message = string.Format(_messageStringFormat, oldCatalogPath);
		}

		private void QuitCommandExecute(Window window)
		{
			CloseWindow(window);
		}

		private void CreateNewCatalogCommandExecute(Window window)
		{
			string catalogPath = CatalogOperationsManager.CreateCatalogPathUsingFolderDialog(_pathsProvider);

			// An empty result means the folder dialog was cancelled, so the window stays open for
			// another choice.
			if (!string.IsNullOrEmpty(catalogPath))
			{
				CatalogFilePath = catalogPath;
                window?.Close();
            }
		}

		private void ChooseDifferentCatalogCommandExecute(Window window)
		{
			// The filter lists only files with the .sydalin extension.
			OpenFileDialog dialog = FileDialogHelper.CreateLoadDialog("Sydalin catalog files (.sydalin) |*.sydalin");

			// Any result other than OK leaves CatalogFilePath untouched and the window open.
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				CatalogFilePath = dialog.FileName;
                window?.Close();
			}
		}

        /// <summary>
        /// A null window is ignored.
        /// </summary>
        private void CloseWindow(Window window) => window?.Close();
    }
}
