/*
 * Export color spaces, numbered 0 to 2 in declared order.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
	[System.Serializable]
	public enum ColorSpaces
	{
		sRGB,
		AdobeRGB,
		ProPhotoRGB,
	}
}
