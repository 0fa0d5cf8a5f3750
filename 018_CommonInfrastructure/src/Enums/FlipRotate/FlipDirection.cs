/*
 * Flip axis: Vertical is 0 and Horizontal is 1.
 */
namespace Common.Infrastructure.Enums.FlipRotate
{
	public enum FlipDirection
	{
		Vertical,
		Horizontal
	}
}
