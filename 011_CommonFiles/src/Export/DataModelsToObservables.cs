using System.Collections.ObjectModel;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Files.Export
{
	/// <summary>
	/// Lists the export enum values as (value, name) pairs for combo boxes. A trailing "Count"
	/// member only counts the values and is left out.
	/// </summary>
	public static class DataModelsToObservables
	{
		/// <summary>
		/// Each format once, under its first name: the later names of a format (Jpg, Tiff, ...) and
		/// the formats added for other callers (NativeRaw, Bmp, Webp) are not offered.
		/// </summary>
		public static ObservableCollection<KeyValuePair<FileFormats, string>> GetFileFormats()
		{
			var names = new[] { nameof(FileFormats.JPEG), nameof(FileFormats.JPEG_2000), nameof(FileFormats.PNG), nameof(FileFormats.TIFF), nameof(FileFormats.PSD), nameof(FileFormats.PDF) };
			return new ObservableCollection<KeyValuePair<FileFormats, string>>(
				names.Select(n => new KeyValuePair<FileFormats, string>(Enum.Parse<FileFormats>(n), n.Replace('_', ' '))));
		}

		public static ObservableCollection<KeyValuePair<ResizeTypes, string>> GetResizeTypes()
		{
			return GetValues<ResizeTypes>();
		}

		public static ObservableCollection<KeyValuePair<ColorSpaces, string>> GetColorSpaces()
		{
			return GetValues<ColorSpaces>();
		}

		public static ObservableCollection<KeyValuePair<ColorDepths, string>> GetColorDepths()
		{
			return GetValues<ColorDepths>();
		}

		public static ObservableCollection<KeyValuePair<CompressionTypes, string>> GetCompressionTypes()
		{
			return GetValues<CompressionTypes>();
		}

		public static ObservableCollection<KeyValuePair<ResolutionUnits, string>> GetResolutionUnits()
		{
			return GetValues<ResolutionUnits>();
		}

		public static ObservableCollection<KeyValuePair<SharpenTypes, string>> GetSharpenTypes()
		{
			return GetValues<SharpenTypes>();
		}

		private static ObservableCollection<KeyValuePair<T, string>> GetValues<T>() where T : struct, Enum
		{
			var values = Enum.GetValues<T>()
				.Where(v => v.ToString() != "Count")
				.Select(v => new KeyValuePair<T, string>(v, v.ToString().Replace('_', ' ')));
			return new ObservableCollection<KeyValuePair<T, string>>(values);
		}
	}
}
