namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// OK is 0, so a field that was never set reads as success.
	/// </summary>
	public enum DocumentErrorsEnum
	{
		OK,
		ParsingError,
		PermissionRawError,
		VersionError,
	}
}
