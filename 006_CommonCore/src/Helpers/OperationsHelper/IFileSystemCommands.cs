/*
 * Abstracts path checks: whether a path exists, whether it has an extension, and what that
 * extension is.
 */
namespace Common.Core.Helpers.OperationsHelper
{
	public interface IFileSystemCommands
	{
		bool Exists(string path);
		bool HasExtension(string path);
		string GetExtension(string path);
	}
}
