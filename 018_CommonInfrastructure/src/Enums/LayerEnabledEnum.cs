namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// Enable is 0, the default value.
	/// </summary>
	public enum LayerEnabledEnum
	{
		Enable,
		DisableInHierarchy,
		DisableByUser
	}
}
