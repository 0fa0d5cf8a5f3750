using System;
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Settings.Trace;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Logics
{
    /// <summary>
    /// An explicit path wins; otherwise the last catalog is used, or the default one when there is
    /// none. A last catalog that has gone missing or cannot be read is handed to the
    /// catalog-not-found dialog.
    /// </summary>
    public class CatalogPathCreator : ICatalogPathCreator
    {
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IDebugSettingsProvider _debugSettingsProvider;
        private readonly ICatalogDialog _catalogDialog;
        private readonly string _path;

        public CatalogPathCreator(IDAMPathsProvider pathsProvider, IDebugSettingsProvider debugSettingsProvider,
            ICatalogDialog catalogDialog, string path = null)
        {
            _pathsProvider = pathsProvider;
            _debugSettingsProvider = debugSettingsProvider;
            _catalogDialog = catalogDialog;
            _path = path;
        }

        public async Task<string> GetCatalogPathAsync()
        {
            var catalogPaths = _pathsProvider.CatalogPathsProvider;
            if (!string.IsNullOrEmpty(_path))
            {
                // A folder gets a catalog file of the default name inside it.
                return Directory.Exists(_path)
                    ? Path.Combine(_path, Path.GetFileName(catalogPaths.CurrentCatalogFilePath))
                    : _path;
            }

            var settings = SettingsProvider.DAMSettings;
            var lastPath = settings.LastCatalogPath;
            if (string.IsNullOrEmpty(lastPath))
            {
                return catalogPaths.CurrentCatalogFilePath;
            }

            if (!IsReadable(lastPath) && _catalogDialog != null)
            {
                await _catalogDialog.ShowCatalogNotFoundDialogAsync(lastPath);
                return settings.LastCatalogPath;
            }

            return lastPath;
        }

        private static bool IsReadable(string catalogPath)
        {
            try
            {
                return DBContext.Read(catalogPath) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
