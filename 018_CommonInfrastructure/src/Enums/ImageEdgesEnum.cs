namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// Edges of the image that touch the view frame; combined as flags.
	/// </summary>
	[System.Flags]
	public enum ImageEdgesEnum
	{
		None = 0,
		Top = 1,
		Left = 2,
		Right = 4,
		Bottom = 8,
	}
}
