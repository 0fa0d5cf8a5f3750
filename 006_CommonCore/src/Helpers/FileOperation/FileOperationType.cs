/*
 * Shell file-operation kinds: move, copy, delete or rename, as 32-bit values.
 */
namespace Common.Core.Helpers.FileOperation
{
	public enum FileOperationType : uint
	{
		FO_MOVE = 0x0001,
		FO_COPY = 0x0002,
		FO_DELETE = 0x0003,
		FO_RENAME = 0x0004
	}
}
