/*
 * Rotation sense. None (0) is the default value.
 */
namespace Common.Infrastructure.Enums.FlipRotate
{
	public enum RotateDirection
	{
		None,
		Clockwise,
		CounterClockwise
	}
}
