/*
 * Serializable snapshot of one printer's paper choice: size kind, orientation, borderless flag,
 * custom paper and driver settings bytes. Both constructors keep PrinterName non-null by falling
 * back to an empty string.
 */
using Common.Infrastructure.DataModels.Print.Enums;

namespace Common.Files.Print
{
	/// <summary>
	/// Last-used paper settings for one printer (client-side).
	/// </summary>
	[Serializable]
	public class PrinterPaperSettings
	{
		public string PrinterName { get; set; }

		/// <summary>Known <see cref="System.Drawing.Printing.PaperKind"/> cast as int.</summary>
		public int PaperSizeKind { get; set; }

		public PrintOrientations Orientation { get; set; }

		public bool IsBorderless { get; set; }

		public PrinterCustomPaper CustomPaper { get; set; }

		/// <summary>Driver DEVMODE snapshot.</summary>
		public byte[] DriverSettings { get; set; }

		/// <summary>
		/// PaperSizeKind stays 0, and CustomPaper and DriverSettings stay null.
		/// </summary>
		public PrinterPaperSettings()
		{
			PrinterName = string.Empty;
			Orientation = PrintOrientations.Portrait;
		}

		/// <summary>
		/// Keeps customPaper and the driverSettings array as the same references passed in, so
		/// later changes to either show through here. Either may be null.
		/// </summary>
		public PrinterPaperSettings(string printerName, int paperSizeKind,
			PrintOrientations orientation, bool isBorderless, PrinterCustomPaper customPaper,
			byte[] driverSettings)
		{
			PrinterName = printerName ?? string.Empty;
			PaperSizeKind = paperSizeKind;
			Orientation = orientation;
			IsBorderless = isBorderless;
			CustomPaper = customPaper;
			DriverSettings = driverSettings;
		}
	}
}
