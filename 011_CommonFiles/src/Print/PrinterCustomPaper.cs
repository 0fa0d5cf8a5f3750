namespace Common.Files.Print
{
	/// <summary>
	/// Printer-specific custom paper dimensions (driver-reported).
	/// </summary>
	[Serializable]
	public class PrinterCustomPaper
	{
		/// <summary>
		/// Sentinel value meant for a paper-size kind; the shown code never assigns it to
		/// DriverPaperKind, so its meaning comes from the code that uses it.
		/// </summary>
		public const int PaperSizeKind = -1;

		/// <summary>
		/// GDI <c>PaperKind</c> when safe, otherwise <c>PaperKind.Custom</c>.
		/// </summary>
		public int DriverPaperKind { get; set; }

		/// <summary>Width in 1/100 inch.</summary>
		public int Width { get; set; }

		/// <summary>Length in 1/100 inch.</summary>
		public int Length { get; set; }

		/// <summary>
		/// A zero or negative dimension on either side means no usable custom size.
		/// </summary>
		public bool HasSize => Width > 0 && Length > 0;

		/// <summary>
		/// Parameterless constructor kept for serialization; every field stays at zero, so HasSize
		/// is false.
		/// </summary>
		public PrinterCustomPaper() { /* Do nothing. */ }

		public PrinterCustomPaper(int driverPaperKind, int width, int length)
		{
			DriverPaperKind = driverPaperKind;
			Width = width;
			Length = length;
		}
	}
}
