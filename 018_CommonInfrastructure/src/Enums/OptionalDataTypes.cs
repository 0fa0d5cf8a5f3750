namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// None is 0, for effects that carry no optional data.
	/// </summary>
	public enum OptionalDataTypes
	{
		None,
		ArrayReal,
		Image,
		ArrayParameter,
		String,
		NamedString,
	}
}
