namespace Common.Infrastructure.DataModels.Export.Enums
{
	/// <summary>
	/// The enum is serializable; new formats should go at the end to keep stored values.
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
		NativeRaw,
		Jpeg = JPEG,
		Tiff = TIFF,
		Tif = TIFF,
		Bmp,
		Webp,
		BMP,
	}
}
