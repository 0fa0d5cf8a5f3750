using System.Drawing;
using System.Xml.Serialization;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Files.Export
{
	/// <summary>
	/// The settings of one export. The file path is kept as folder and name; its extension
	/// follows FileFormat.
	/// </summary>
	[Serializable]
	public class ExportParameters
	{
		private const string PluginFileExtension = ".tif";

		public string ExportFileDirectoryPath { get; set; }

		public string ExportFileName { get; set; }

		[XmlIgnore]
		public string ExportFilePath
		{
			get
			{
				if (string.IsNullOrEmpty(ExportFileName))
					return string.Empty;

				return Path.Combine(ExportFileDirectoryPath ?? string.Empty, ExportFileName + FileFormatToFileExtension.GetFileExtension(FileFormat));
			}
			set
			{
				ExportFileDirectoryPath = Path.GetDirectoryName(value) ?? string.Empty;
				ExportFileName = Path.GetFileNameWithoutExtension(value) ?? string.Empty;
			}
		}

		public string FilePathOriginalMiddle { get; set; }

		public FileFormats FileFormat { get; set; }

		public ColorDepths ColorDepth { get; set; }

		public ColorSpaces ColorSpace { get; set; }

		public CompressionTypes CompressionType { get; set; }

		public double Quality { get; set; }

		public ResolutionUnits ResolutionUnit { get; set; }

		public int Resolution { get; set; }

		public ResizeTypes ResizeType { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public SharpenTypes SharpenType { get; set; }

		/// <summary>
		/// The star rating written into the exported file's metadata.
		/// </summary>
		public int Rating { get; set; }

		[XmlIgnore]
		public FlipRotateInfo FlipRotateInfo { get; set; }

		public ExportParameters()
		{
			ExportFileDirectoryPath = string.Empty;
			ExportFileName = string.Empty;
			FilePathOriginalMiddle = string.Empty;
			Quality = 100;
			Resolution = 240;
		}

		/// <summary>
		/// The engine's write parameters; a null path writes to ExportFilePath.
		/// </summary>
		public MiplExportParameters CreateMiplExportParameters(string filePath)
		{
			return new MiplExportParameters
			{
				FileName = filePath ?? ExportFilePath,
				OriginalFileName = FilePathOriginalMiddle
			};
		}

		public void SetFileName(string path)
		{
			ExportFileName = Path.GetFileNameWithoutExtension(path) ?? string.Empty;
		}

		/// <summary>
		/// A copy of the saved parameters sized to the image; the defaults when nothing was saved.
		/// </summary>
		public static ExportParameters GetDefaultParameters(ExportParameters saved, Size size)
		{
			var result = saved == null ? new ExportParameters() : (ExportParameters)saved.MemberwiseClone();
			result.Width = size.Width;
			result.Height = size.Height;
			return result;
		}

		/// <summary>
		/// Plug-in results go back to the host as TIFF at the image's size.
		/// </summary>
		public static ExportParameters GetPluginParameters(Size size)
		{
			return new ExportParameters
			{
				FileFormat = GetPluginFileFormat(PluginFileExtension),
				Width = size.Width,
				Height = size.Height
			};
		}

		/// <summary>
		/// The format whose extension the path has; the TIFF format when none matches.
		/// </summary>
		public static FileFormats GetPluginFileFormat(string filePath)
		{
			var extension = Path.GetExtension(filePath)?.ToLowerInvariant();
			if (extension == ".jpeg")
				extension = ".jpg";
			else if (extension == ".tiff")
				extension = ".tif";

			var formats = Enum.GetValues<FileFormats>();
			return formats.Any(f => FileFormatToFileExtension.GetFileExtension(f) == extension)
				? formats.First(f => FileFormatToFileExtension.GetFileExtension(f) == extension)
				: formats.FirstOrDefault(f => FileFormatToFileExtension.GetFileExtension(f) == PluginFileExtension);
		}

		public static string GetFallbackDirectory()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
		}
	}
}
