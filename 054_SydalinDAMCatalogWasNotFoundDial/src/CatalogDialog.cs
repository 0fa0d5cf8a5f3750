/*
 * Asks the user what to do when the stored catalog is missing, then migrates the chosen catalog
 * and saves its path as the last catalog path. A modal view bound to a fresh view model is shown,
 * and the path the view model holds after the window closes decides the outcome. An empty path
 * exits the application. A failed migration opens the dialog again.
 */
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Sydalin.DAM.CatalogWasNotFoundDialog.ViewModels;
using Sydalin.DAM.CatalogWasNotFoundDialog.Views;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.CatalogWasNotFoundDialog
{
    public class CatalogDialog : ICatalogDialog
    {
        private readonly IDAMSettings _settings;
        private readonly IMigrator _migrator;
        private readonly IDAMPathsProvider _pathsProvider;

        public CatalogDialog(IDAMSettings settings, IMigrator migrator, IDAMPathsProvider pathsProvider)
        {
            _settings = settings;
            _migrator = migrator;
            _pathsProvider = pathsProvider;
        }

        public async Task ShowCatalogNotFoundDialogAsync(string oldCatalogPath)
        {
            CatalogWasNotFoundViewModel viewModel = new CatalogWasNotFoundViewModel(_pathsProvider, oldCatalogPath);

            CatalogWasNotFoundView view = new CatalogWasNotFoundView
            {
                DataContext = viewModel
            };

            // ShowDialog blocks until the window closes. CatalogFilePath is set only by the create
            // and choose commands, so it stays empty after Quit or a plain close.
            view.ShowDialog();

            string catalogPath = viewModel.CatalogFilePath;

            if (!string.IsNullOrEmpty(catalogPath))
            {
                MigrationResult migrationResult = await _migrator.MigrateCatalogAsync(catalogPath);

                // Any status other than these three keeps the user's chosen path unchanged.
                switch (migrationResult.Status)
                {
                    case MigrationStatus.OldVersionNotFound:
                    case MigrationStatus.Failure:
                        // A new dialog opens with the original missing path. The return skips the
                        // settings write, so a failed path is never stored.
                        await ShowCatalogNotFoundDialogAsync(oldCatalogPath);
                        return;
                    case MigrationStatus.Success:
                        // A successful migration can put the catalog at a different location, and
                        // that location is the one saved.
                        catalogPath = migrationResult.NewCatalogPath;
                        break;
                }

                _settings.LastCatalogPath = catalogPath;
            }
            else
            {
                // No path means the user gave up, so the application exits instead of running
                // without a catalog.
                ApplicationHelper.ForceExit();
            }
        }
    }
}
