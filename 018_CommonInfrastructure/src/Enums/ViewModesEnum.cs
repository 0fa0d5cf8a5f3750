/*
 * View modes: Gallery (0) or SingleImage (1).
 */
namespace Common.Infrastructure.Enums
{
	public enum ViewModesEnum
	{
		Gallery,
		SingleImage,
	}
}
