/*
 * Brush service modes, numbered 0 to 8, with no shared values.
 */
namespace Common.Infrastructure.Enums
{
	public enum BrushServiceMode
	{
		Brush,
		BrushOnlyMask,
		Gradient,
		Radial,
		DodgeBurn,
		ControlerWithoutMask,
		ControlerWithMask,
		LinearGradient,
		RadialGradient,
	}
}
