/*
 * Gives the current catalog's file, directory and folder paths, and lets the catalog file path be
 * changed. It also supplies the app resource, temporary and cache folder locations.
 */
namespace Common.Infrastructure.ApplicationEnvironment;

public interface IDAMCatalogPathsProvider
{           
    string CurrentCatalogFilePath { get; }
    string CurrentCatalogDirectory { get; }

    string GetCurrentCatalogFolderPath();
    bool TryGetCurrentCatalogFolderPath(out string catalogPath);
    void SetCatalogFilePath(string catalogFilePath);
    string GetAppResourcePath();
    string[] GetTempDirectories();

    string GetCacheResourcesFolderPath();
    string GetCacheFolderPath();
}
