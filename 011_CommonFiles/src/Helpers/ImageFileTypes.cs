/*
 * Keeps three extension tables (common formats, camera raw formats and a smaller texture set) and
 * builds path checks and open-file dialog filters from them. CheckFileName and
 * GetCorrectImagePaths lower-case a path's extension and look it up in the common plus raw list,
 * which is also the default dialog filter. The texture list replaces that list when a texture is
 * wanted, and callers may append document extensions. RemoveInvalidFilePathCharacters and
 * GetNoOverwriteFileName prepare names for saving; the latter probes the disk for a free numbered
 * name.
 */
namespace Common.Files.Helpers
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	/// <summary>
	/// The image file types the application opens, with the dialog filters and path checks built
	/// on them. Extensions are lower case with the leading dot.
	/// </summary>
	public static class ImageFileTypes
	{
		private static readonly string[] CommonImageExtensions =
		{
			".jpg", ".jpeg", ".png", ".tif", ".tiff", ".bmp", ".webp", ".heic", ".heif", ".jp2"
		};

		/// <summary>
		/// IsRawExtension matches these entries exactly, so callers must pass a lower-case
		/// extension with its dot.
		/// </summary>
		private static readonly string[] RawExtensions =
		{
			".3fr", ".arw", ".cr2", ".cr3", ".crw", ".dcr", ".dng", ".erf", ".iiq", ".k25", ".kdc", ".mef",
			".mos", ".mrw", ".nef", ".nrw", ".orf", ".pef", ".raf", ".raw", ".rw2", ".rwl", ".sr2", ".srf",
			".srw", ".x3f"
		};

		/// <summary>
		/// Every entry here also appears in the common list, so a texture file also passes
		/// CheckFileName.
		/// </summary>
		private static readonly string[] TextureExtensions =
		{
			".jpg", ".jpeg", ".png", ".tif", ".tiff", ".bmp"
		};

		public static IEnumerable<string> GetAllPossibleImagesExtensions()
		{
			// Common formats come first, then raw; the dialog filter lists them in this order.
			return CommonImageExtensions.Concat(RawExtensions);
		}

		public static bool IsRawExtension(string extension)
		{
			// The lookup is case-sensitive: ".nef" gives true, but ".NEF" gives false.
			return !string.IsNullOrEmpty(extension) && RawExtensions.Contains(extension);
		}

		/// <summary>
		/// True when the file has an image extension the application opens.
		/// </summary>
		public static bool CheckFileName(string fileName)
		{
			// For "a.JPG" this yields ".jpg". A name without an extension yields an empty string,
			// and the method returns false.
			var extension = Path.GetExtension(fileName)?.ToLowerInvariant();
			return !string.IsNullOrEmpty(extension) && GetAllPossibleImagesExtensions().Contains(extension);
		}

		public static IEnumerable<string> GetCorrectImagePaths(IEnumerable<string> paths)
		{
			// ToList runs the filter once, so later enumerations of the result do not check the
			// names again.
			return paths.Where(CheckFileName).ToList();
		}

		public static string GetExtensionFilterForOpenFileDialog(bool isTexture = false, bool withDocuments = false, string[] documentExtensions = null)
		{
			var extensions = (isTexture ? TextureExtensions : GetAllPossibleImagesExtensions()).ToList();
			if (withDocuments && documentExtensions != null)
			{
				// Document extensions may come with or without the dot: "pdf" becomes ".pdf". They
				// are only added when withDocuments is true and the array is not null.
				extensions.AddRange(documentExtensions.Select(e => e.StartsWith(".") ? e : "." + e));
			}

			// With isTexture true this gives "Images|*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.bmp".
			return "Images|" + string.Join(";", extensions.Select(e => "*" + e));
		}

		public static string GetExtensionFilterForOpenFileDialog(string fileExtension)
		{
			var extension = fileExtension.StartsWith(".") ? fileExtension : "." + fileExtension;
			// Both "png" and ".png" give "png|*.png".
			return extension.TrimStart('.') + "|*" + extension;
		}

		public static string RemoveInvalidFilePathCharacters(string fileName, string replacement)
		{
			var invalid = Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()).Distinct().ToArray();
			// Splitting on each invalid character and joining with the replacement turns every
			// such character into one replacement. For example, "a:b" with "_" gives "a_b"
			// wherever ':' is an invalid file name character.
			return string.Join(replacement, fileName.Split(invalid));
		}

		/// <summary>
		/// The path itself when free, else the first "name (n).ext" that no file takes.
		/// </summary>
		public static string GetNoOverwriteFileName(string filePath)
		{
			if (!File.Exists(filePath))
				return filePath;

			var directory = Path.GetDirectoryName(filePath) ?? string.Empty;
			var name = Path.GetFileNameWithoutExtension(filePath);
			var extension = Path.GetExtension(filePath);
			var index = 1;
			string result;
			do
			{
				// If "dir/a.png" exists, this tries "a (1).png", then "a (2).png", and so on until
				// a name is free. The check and the later file creation are separate steps.
				result = Path.Combine(directory, $"{name} ({index}){extension}");
				index++;
			}
			while (File.Exists(result));

			return result;
		}
	}
}
