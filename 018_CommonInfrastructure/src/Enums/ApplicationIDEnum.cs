namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// None is 0, the default value for fields that were never assigned.
	/// </summary>
	public enum ApplicationIDEnum
	{
		None,
		Sydalin3,
		SydalinFlex,
        Sydalin4
	}
}
