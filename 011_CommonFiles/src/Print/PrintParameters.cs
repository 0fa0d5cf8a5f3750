/*
 * Serializable set of print options whose constructor sets the starting defaults. It holds the
 * current paper choice directly. Remembered choices live in two lists, per-printer
 * PrinterPaperSettings and per-profile PrintProfileMediaTypeSettings, and both start empty rather
 * than null. Properties the constructor does not set keep their type defaults, which is zero,
 * false or null, so CustomPaper and DriverSettings begin null and PaperSizeKind begins at 0.
 */
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Print.Enums;

namespace Common.Files.Print
{
	[Serializable]
	public class PrintParameters
	{
		public PrintParameters()
		{
			Destination = PrintDestinations.FormPrint;
			PrinterName = string.Empty;
			Orientation = PrintOrientations.Portrait;
			PaperSettingsByPrinter = [];
			JpegQuality = DefaultJpegQuality;
			ColorProfileKind = PrintColorProfileKinds.Status;
			WorkingSpace = PrintWorkingSpaces.Display;
			IccProfilePath = string.Empty;
			MediaTypesByProfile = [];
			RenderingIntent = PrintRenderingIntents.Auto;
			IsRotateToFillEnabled = true;
			// Zero means auto, so new parameters start with automatic resolution.
			ResolutionPpi = AutoResolutionPpi;
			Sharpening = SharpenTypes.Medium;
		}

		public PrintDestinations Destination { get; set; }

		public string PrinterName { get; set; }

		public int PaperSizeKind { get; set; }

		public PrintOrientations Orientation { get; set; }

		public bool IsBorderless { get; set; }

		public PrinterCustomPaper CustomPaper { get; set; }

		/// <summary>DEVMODE for selected printer.</summary>
		public byte[] DriverSettings { get; set; }

		/// <summary>Per-printer saved paper settings.</summary>
		public List<PrinterPaperSettings> PaperSettingsByPrinter { get; set; }

		/// <summary>
		/// Also the starting JpegQuality, the top of the quality scale.
		/// </summary>
		public const double DefaultJpegQuality = 100.0;

		/// <summary>Slider 15–100 (we compress also).</summary>
		public double JpegQuality { get; set; }

		public PrintColorProfileKinds ColorProfileKind { get; set; }

		public PrintWorkingSpaces WorkingSpace { get; set; }

		public string IccProfilePath { get; set; }

		/// <summary>GDI mediaType (0 = default; driver enum).</summary>
		public int MediaType { get; set; }

		/// <summary>
		/// Starts as an empty list; each entry pairs a profile path with a media type number and
		/// name.
		/// </summary>
		public List<PrintProfileMediaTypeSettings> MediaTypesByProfile { get; set; }

		public PrintRenderingIntents RenderingIntent { get; set; }

		public bool IsSoftProofingEnabled { get; set; }

		public bool IsZoomToFillEnabled { get; set; }

		public bool IsRotateToFillEnabled { get; set; }

		/// <summary>Printing resolution in PPI. 0 = auto (e.g. printer DPI). Slider range e.g. 240–720 in 30 steps.</summary>
		public const int AutoResolutionPpi = 0;

		public int ResolutionPpi { get; set; }

		public SharpenTypes Sharpening { get; set; }

		public bool Is16BitOutputEnabled { get; set; }

		/// <summary>UI state: whether Form Print advanced expander is expanded.</summary>
		public bool IsAdvancedExpanded { get; set; }
	}
}
