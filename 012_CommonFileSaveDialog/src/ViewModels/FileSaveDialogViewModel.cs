/*
 * Drives a save-changes prompt. Each constructor builds the translated message, loads the
 * application icon and creates one model holding the follow-up action. The three commands pass the
 * dialog's Window to that model's Cancel, DontSave and Save, which close it. In plugin mode the
 * buttons read "Yes" and "No": "Yes" discards the changes and runs the follow-up action, while
 * "No" only closes the dialog.
 */
using System;
using System.Windows;
using Common.FileSaveDialog.Models;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.FileSaveDialog.ViewModels
{
	/// <summary>
	/// View model for the dialog that asks whether to save changes made to a document.
	/// </summary>
	public class FileSaveDialogViewModel
	{
		private DelegateCommand<Window> _cancelCommand;
		private DelegateCommand<Window> _dontSaveCommad;
		private DelegateCommand<Window> _saveCommand;
		private System.Windows.Media.Imaging.BitmapImage _logo;
		private string _message;

		private readonly FileSaveDialogModel _model;
		public Action ExportComplete;
		public bool IsPlugin { get; set; }
		/// <summary>
		/// Leaves IsPlugin false, so the Don't Save and Cancel titles apply.
		/// </summary>
		public FileSaveDialogViewModel(string filename, Action success)
		{
			_logo = GetLogo();
			// The English template is translated first and the file name is filled in afterwards,
			// so {0} must survive translation.
			string format = "Do you want to save the changes made to the document {0}?".Translate();
			_message = string.Format(format, filename);
			_model = new FileSaveDialogModel(success);
		}

		public FileSaveDialogViewModel(Action success, bool isPlugin)
		{
			IsPlugin = isPlugin;
			_logo = GetLogo();
			_message = "Are you sure to Cancel your changes?".Translate();
			_model = new FileSaveDialogModel(success);
		}

		private System.Windows.Media.Imaging.BitmapImage GetLogo()
		{
			// Any failure while loading the icon gives a null Logo instead of stopping the dialog.
			try
			{
				System.Windows.Media.Imaging.BitmapImage bitmap = new System.Windows.Media.Imaging.BitmapImage();
				bitmap.BeginInit();
				bitmap.UriSource = Common.Core.Containers.AppStorages.AppSettings.AppIconUri;
				bitmap.EndInit();
				return bitmap;
			}
			catch (Exception)
			{
				return null;
			}
		}

		#region properties
		public System.Windows.Media.Imaging.BitmapImage Logo { get { return _logo; } }

		public string Message { get { return _message; } }

		/// <summary>
		/// Recomputed from IsPlugin on every read, and no change notice is raised.
		/// </summary>
		public string DontSaveButtonTitle => !IsPlugin ? "Don't Save".Translate() : "Yes".Translate();

		public string CancelButtonTitle => !IsPlugin ? "Cancel".Translate() : "No".Translate();

		/// <summary>
		/// NaN lets WPF size the button to its content, while plugin mode fixes it at 100.
		/// </summary>
		public double DontSaveButtonWidth => !IsPlugin ? double.NaN : 100;

		#endregion
		#region commands

		public DelegateCommand<Window> CancelCommand
		{
			get
			{
				// Created on first read and reused after that.
				return _cancelCommand ?? (_cancelCommand = new DelegateCommand<Window>(_model.Cancel));
			}
		}

		public DelegateCommand<Window> DontSaveCommand
		{
			get
			{
				return _dontSaveCommad ?? (_dontSaveCommad = new DelegateCommand<Window>(_model.DontSave));
			}
		}

		public DelegateCommand<Window> SaveCommand
		{
			get
			{
				return _saveCommand ?? (_saveCommand = new DelegateCommand<Window>(_model.Save));
			}
		}
		#endregion
	}
}
