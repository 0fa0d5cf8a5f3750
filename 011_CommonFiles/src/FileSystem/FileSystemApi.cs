/*
 * Implements IFileSystemApi by forwarding each call unchanged to the static System.IO File and
 * Directory methods or the FileStream constructor, so callers can depend on the interface instead;
 * exceptions from those methods reach the caller.
 */
namespace Common.Files.FileSystem
{
	using System.IO;
	using Common.Infrastructure.Interfaces.FileSystem;

	public class FileSystemApi : IFileSystemApi
	{
		public void CreateDirectory(string path)
		{
			Directory.CreateDirectory(path);
		}

		public bool Exists(string fileName)
		{
			return File.Exists(fileName);
		}

		public void Copy(string path, string pathToCache)
		{
			File.Copy(path, pathToCache);
		}

		public void SetAttributes(string path, FileAttributes fileAttributes)
		{
			File.SetAttributes(path, fileAttributes);
		}

		public void Delete(string fileName)
		{
			File.Delete(fileName);
		}

		public FileStream CreateFileStream(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
		{
			return new FileStream(path, fileMode, fileAccess, fileShare);
		}
	}
}
