/*
 * Coordinate system choices, numbered 0 to 2 in declared order.
 */
namespace Common.Infrastructure.Enums
{
	public enum CoordinateSystemEnum
	{
		RelativeUnits,
		AbsolutePixels,
		Image,
	}
}
