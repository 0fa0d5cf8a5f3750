namespace Common.Infrastructure.DataModels.Export.Enums
{
	/// <summary>
	/// The enum is serializable; new formats should go at the end to keep stored values. Jpg, Jpeg,
	/// Tiff, Tif and BMP are other names of a format; NativeRaw, Bmp and Webp are formats of their own.
	/// </summary>
	[System.Serializable]
	public enum FileFormats
	{
		JPEG,
		JPEG_2000,
		PNG,
		TIFF,
		PSD,
		PDF,
		Jpg = JPEG,
		NativeRaw = PDF + 1,
		Jpeg = JPEG,
		Tiff = TIFF,
		Tif = TIFF,
		Bmp = PDF + 2,
		Webp,
		BMP = Bmp,
	}
}
