/*
 * File system calls behind an interface: creating directories, checking existence, copying,
 * setting attributes, deleting, and opening a FileStream with a mode, access and sharing chosen by
 * the caller. The returned stream is disposable, and the caller should dispose it.
 */
using System.IO;

namespace Common.Infrastructure.Interfaces.FileSystem
{
    public interface IFileSystemApi
    {
        void CreateDirectory(string path);
        bool Exists(string fileName);
        void Copy(string path, string pathToCache);
        void SetAttributes(string path, FileAttributes fileAttributes);
        void Delete(string fileName);
        FileStream CreateFileStream(string path, FileMode fileMode, FileAccess fileAccess, FileShare fileShare);
    }
}
