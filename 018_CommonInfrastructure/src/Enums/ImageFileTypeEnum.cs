/*
 * Image file types, from BMP (0) through RAW (8).
 */
namespace Common.Infrastructure.Enums
{
	public enum ImageFileTypeEnum
	{
		BMP,
		JPEG,
		JPEG2000,
		PNG,
		PSD,
		TIFF,
		OpenEXR,
		HEIF,
		RAW
	}
}
