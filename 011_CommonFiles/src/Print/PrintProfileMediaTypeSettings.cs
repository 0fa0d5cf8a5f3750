/*
 * Serializable record that pairs a profile path with a media type number and its display name.
 * Both constructors keep the two strings non-null by substituting empty strings.
 */
namespace Common.Files.Print
{
	/// <summary>
	/// Remembered media type choice for one printer + profile combination.
	/// </summary>
	[Serializable]
	public class PrintProfileMediaTypeSettings
	{
		public string ProfilePath { get; set; }

		public int MediaType { get; set; }

		public string MediaTypeName { get; set; }

		public PrintProfileMediaTypeSettings()
		{
			ProfilePath = string.Empty;
			MediaTypeName = string.Empty;
		}

		public PrintProfileMediaTypeSettings(string profilePath, int mediaType, string mediaTypeName)
		{
			ProfilePath = profilePath ?? string.Empty;
			MediaType = mediaType;
			MediaTypeName = mediaTypeName ?? string.Empty;
		}
	}
}
