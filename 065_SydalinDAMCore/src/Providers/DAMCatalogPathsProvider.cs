/*
 * Keeps the current catalog file path and derives every related folder from its directory on each
 * call. It starts at a default under the Pictures folder, and when pointed at another file, the
 * cache, resources and temp folders move with it.
 */
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// The default catalog is ApplicationName.sydalin in the user's Pictures folder; its cache,
    /// resources and temporary files live in folders beside it.
    /// </summary>
    public class DAMCatalogPathsProvider : IDAMCatalogPathsProvider
    {
        private const string CatalogFileExtension = ".sydalin";

        private string _currentCatalogFilePath;

        public DAMCatalogPathsProvider(string applicationName, string picturesFolder)
        {
            // For applicationName App and picturesFolder C:\Pics, this yields
            // C:\Pics\App\App.sydalin.
            _currentCatalogFilePath = Path.Combine(picturesFolder, applicationName, applicationName + CatalogFileExtension);
        }

        public string CurrentCatalogFilePath => _currentCatalogFilePath;

        public string CurrentCatalogDirectory => Path.GetDirectoryName(_currentCatalogFilePath);

        public string GetCurrentCatalogFolderPath() => CurrentCatalogDirectory;

        public bool TryGetCurrentCatalogFolderPath(out string catalogPath)
        {
            catalogPath = CurrentCatalogDirectory;
            // This is false only when the path has no directory part, such as a bare file name, or
            // a root path where GetDirectoryName returns null.
            return !string.IsNullOrEmpty(catalogPath);
        }

        /// <summary>
        /// The new path is not checked, and every derived folder follows it at once because each is
        /// computed per call.
        /// </summary>
        public void SetCatalogFilePath(string catalogFilePath) => _currentCatalogFilePath = catalogFilePath;

        public string GetAppResourcePath() => Path.Combine(CurrentCatalogDirectory, "Resources");

        public string[] GetTempDirectories() => new[] { Path.Combine(CurrentCatalogDirectory, "Temp") };

        public string GetCacheResourcesFolderPath() => Path.Combine(GetCacheFolderPath(), "Resources");

        public string GetCacheFolderPath() => Path.Combine(CurrentCatalogDirectory, "Cache");
    }
}
