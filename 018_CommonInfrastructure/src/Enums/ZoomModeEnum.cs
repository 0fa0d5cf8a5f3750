/*
 * Zoom modes: thirteen distinct values from 0 to 12. Fit is the default.
 */
namespace Common.Infrastructure.Enums
{
	public enum ZoomModeEnum
	{
		Fit,
		Zoom100,
		Zoom,
		Pan1To1,
		FitToScreen,
		Off,
		MinimumSize,
		Scale,
		ActualSize,
		OneToOne,
		MinZoomMode,
		ToFit,
		FitToHeight,
	}
}
