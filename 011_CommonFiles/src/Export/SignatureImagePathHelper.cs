/*
 * Converts signature image paths between absolute runtime paths and stored paths. A rooted path
 * inside the built-in folder is saved relative to that folder, and ToAbsolute later joins a
 * relative path back onto the folder. Paths that are empty, already relative or outside the folder
 * pass through unchanged.
 */
namespace Common.Files.Export
{
	/// <summary>
	/// Provides helpers for keeping signature image paths portable.
	/// Built-in signatures are stored as folder-relative paths while imported
	/// signatures remain absolute.
	/// </summary>
	public static class SignatureImagePathHelper
	{
		public static string ToPersisted(string imagePath, string builtInFolderPath)
		{
			// Relative input is treated as already persisted, so calling ToPersisted again on its
			// own output changes nothing.
			if (string.IsNullOrEmpty(imagePath) ||
				string.IsNullOrEmpty(builtInFolderPath) ||
				!Path.IsPathRooted(imagePath))
				return imagePath;

			string fullPath = Path.GetFullPath(imagePath);
			string fullBuiltInFolder = Path.GetFullPath(builtInFolderPath);

			if (!IsInFolder(fullPath, fullBuiltInFolder))
				return imagePath;

			// Example: "C:\App\Sigs\a.png" with folder "C:\App\Sigs" gives "a.png".
			return Path.GetRelativePath(fullBuiltInFolder, fullPath);
		}

		public static string ToAbsolute(string imagePath, string builtInFolderPath)
		{
			if (string.IsNullOrEmpty(imagePath) ||
				string.IsNullOrEmpty(builtInFolderPath) ||
				Path.IsPathRooted(imagePath))
				return imagePath;

			return Path.Combine(builtInFolderPath, imagePath);
		}

		public static bool IsInFolder(string filePath, string folderPath)
		{
			if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(folderPath))
				return false;

			ReadOnlySpan<char> normalizedFolderPath = folderPath.TrimEnd(
				Path.DirectorySeparatorChar,
				Path.AltDirectorySeparatorChar);

			// Appending a separator stops "C:\Sigs" from matching "C:\SigsOld\x.png", and means
			// the folder path itself does not count as inside the folder.
			char separator = Path.DirectorySeparatorChar;
			string folderPrefix = string.Concat(normalizedFolderPath, new ReadOnlySpan<char>(in separator));
			return filePath.StartsWith(folderPrefix, StringComparison.OrdinalIgnoreCase);
		}
	}
}
