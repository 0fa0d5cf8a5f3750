using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Files.Export
{
	/// <summary>
	/// Maps an export file format to the file extension written for it.
	/// </summary>
	public static class FileFormatToFileExtension
	{
		public static string GetFileExtension(FileFormats format)
		{
			switch (format.ToString().ToUpperInvariant())
			{
				case "JPEG":
				case "JPG":
					return ".jpg";
				case "JPEG_2000":
					return ".jp2";
				case "TIFF":
				case "TIF":
					return ".tif";
				default:
					return "." + format.ToString().ToLowerInvariant();
			}
		}
	}
}
