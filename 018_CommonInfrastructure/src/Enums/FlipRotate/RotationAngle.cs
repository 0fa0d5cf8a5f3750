/*
 * Quarter turns stored as 0 to 3, not degrees: Rotate90 casts to 1. The other names are aliases.
 */
namespace Common.Infrastructure.Enums.FlipRotate
{
	public enum RotationAngle
	{
		Rotate0,
		Rotate90,
		Rotate180,
		Rotate270,
		RotateNone = Rotate0,
		Rotation90 = Rotate90,
		Clockwise90 = Rotate90,
		Rotation270 = Rotate270,
		Clockwise270 = Rotate270
	}
}
