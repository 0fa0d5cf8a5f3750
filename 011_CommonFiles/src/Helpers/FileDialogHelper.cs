/*
 * Builds preconfigured Windows Forms file dialogs and filter strings. Each open dialog gets the
 * same base settings (AddExtension, CheckFileExists, empty initial directory and file name) and
 * differs only in where its filter comes from and whether Multiselect is on, with most filters
 * taken from ImageFileTypes. Dialogs are returned unshown, so the caller shows them and owns their
 * disposal. The two string helpers build filters in the label|pattern;pattern form these dialogs
 * expect.
 */
namespace Common.Files.Helpers
{
	using System.Linq;
	using System.Collections.Generic;
	using System.Windows.Forms;

	public static class FileDialogHelper
	{
		public static OpenFileDialog CreateLoadDialog(string extensionFilter)
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = extensionFilter,
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false,
			};

			return result;
		}

		public static OpenFileDialog CreateOpenFileDialog(bool isTexture = false)
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(isTexture),
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false,
			};

			return result;
		}

		public static OpenFileDialog CreateOpenFileDialogWithAdditionalExtensions(params string[] documentExtensions)
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(false, true, documentExtensions),
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false,
			};

			return result;
		}

		/// <summary>
		/// The filter alternates label and pattern segments separated by '|': first an "All" entry
		/// whose pattern joins all four extensions with ';', then one entry per extension.
		/// </summary>
		public static OpenFileDialog CreateLutFileDialog()
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = "All |*.cube;*.look;*.3dl;*.csp|cube |*.cube|look|*.look|3dl|*.3dl|csp|*.csp",
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false,
			};

			return result;
		}

		/// <summary>
		/// Passing a string selects the string overload below, not the bool overload.
		/// </summary>
		public static OpenFileDialog CreateGroupPresetOpenFileDialog(string packExtension)
		{
			return CreateOpenFileDialog(packExtension);
		}

		public static OpenFileDialog CreateOpenFileDialog(string fileExtension)
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(fileExtension),
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = false,
			};

			return result;
		}

		/// <summary>
		/// Unlike the single-select versions, FileNames then holds every chosen file.
		/// </summary>
		public static OpenFileDialog CreateMultiOpenFileDialog()
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = ImageFileTypes.GetExtensionFilterForOpenFileDialog(),
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = true,
			};

			return result;
		}

		public static OpenFileDialog CreateMultiOpenFileDialog(string extensionFilter)
		{
			var result = new OpenFileDialog
			{
				AddExtension = true,
				Filter = extensionFilter,
				InitialDirectory = string.Empty,
				FileName = string.Empty,
				CheckFileExists = true,
				Multiselect = true,
			};

			return result;
		}

		/// <summary>
		/// Extensions need their leading dot: "Images" with ".png", ".jpg" gives
		/// "Images|*.png;*.jpg", and an empty list gives "Images|*", which matches every file.
		/// </summary>
		public static string GetMultiExtensionsFilter(string filterName, IEnumerable<string> extensions)
		{
			return string.Format("{0}|*{1}", filterName, string.Join(";*", extensions));
		}

		/// <summary>
		/// Only filter, directory and file name are set; every other SaveFileDialog property keeps
		/// its default.
		/// </summary>
		public static SaveFileDialog CreateSaveFileDialog(
			string filter,
			string initialFileName = "",
			string initialDirectory = "")
		{
			var result = new SaveFileDialog
			{
				Filter = filter,
				InitialDirectory = initialDirectory,
				FileName = initialFileName
			};

			return result;
		}

		/// <summary>
		/// Produces only the pattern part with no label: ".png", ".jpg" gives "*.png;*.jpg", and an
		/// empty sequence gives an empty string.
		/// </summary>
		public static string CreateFilesFilter(IEnumerable<string> filesExtensions)
		{
			var filterInfo = filesExtensions.Select(x => "*" + x);
			return string.Join(";", filterInfo);
		}
	}
}
