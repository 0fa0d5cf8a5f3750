/*
 * Declares the path checks callers need: existence and extension.
 */
namespace Common.Files.Helpers.OperationsHelper;

public interface IFileSystemCommands
{
    bool Exists(string path);
    
    bool HasExtension(string path);
    
    string GetExtension(string path);
}
