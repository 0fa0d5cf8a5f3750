/*
 * Layer image storage kinds, from None (0) to CompressedData (3).
 */
namespace Common.Infrastructure.Enums
{
	public enum LayerImageTypeEnum
	{
		None,
		Jpeg,
		RAW,
		CompressedData,
	}
}
