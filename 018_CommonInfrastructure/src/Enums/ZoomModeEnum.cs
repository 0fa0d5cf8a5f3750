namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// Fit is 0, the default zoom mode.
	/// </summary>
	public enum ZoomModeEnum
	{
		Fit,
		Zoom100,
	}
}
