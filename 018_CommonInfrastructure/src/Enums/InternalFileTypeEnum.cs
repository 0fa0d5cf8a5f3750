/*
 * A single internal file type, MAUPACK, with value 0.
 */
namespace Common.Infrastructure.Enums
{
	public enum InternalFileTypeEnum
	{
		MAUPACK,
	}
}
