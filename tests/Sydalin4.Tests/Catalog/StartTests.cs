/*
 * Checks how the start chooses and prepares the catalog file. It covers DAMMigrator's status for a
 * missing, unreadable, current and old-version file, CatalogPathCreator's choice among argument,
 * stored setting and default, and the hand-off to ICatalogDialog when the stored catalog is gone.
 * ChoosingCatalogDialog answers by writing LastCatalogPath into the static settings, and the path
 * creator reads the choice from there.
 */
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>The catalog the start opens: migration of the last catalog and the path chosen.</summary>
    public class StartTests
    {
        /// <summary>Answers the catalog-not-found dialog by choosing the given catalog.</summary>
        private class ChoosingCatalogDialog : ICatalogDialog
        {
            /// <summary>
            /// The path the dialog stores as the user's answer.
            /// </summary>
            private readonly string _choice;
            /// <summary>
            /// Stays null unless the dialog is shown, which lets a test prove the dialog was not
            /// asked.
            /// </summary>
            public string AskedFor { get; private set; }

            public ChoosingCatalogDialog(string choice) => _choice = choice;

            /// <summary>
            /// The dialog returns nothing. The answer reaches the caller only through the shared
            /// settings.
            /// </summary>
            public Task ShowCatalogNotFoundDialogAsync(string migratedCatalogPath)
            {
                AskedFor = migratedCatalogPath;
                SettingsProvider.DAMSettings.LastCatalogPath = _choice;
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task MigratorReportsNewCatalogFailureNoNeedAndUpgradesOldVersions()
        {
            using var session = new CatalogSession();
            var migrator = new DAMMigrator();
            var missing = Path.Combine(session.Folder, "missing.sydalin");
            var broken = Path.Combine(session.Folder, "broken.sydalin");
            var current = Path.Combine(session.Folder, "current.sydalin");
            var old = Path.Combine(session.Folder, "old.sydalin");
            // Three files for three outcomes: not JSON, already at version 1, and version 0 with
            // one image to carry over.
            File.WriteAllText(broken, "{ not json");
            File.WriteAllText(current, "{ \"Version\": 1 }");
            File.WriteAllText(old, "{ \"Version\": 0, \"Images\": [ { \"FilePath\": \"/p/a.jpg\" } ] }");

            // Before LastCatalogPath is set here, the initial migration reports that none is
            // needed.
            Assert.Equal(MigrationStatus.MigratedNotNeed, (await migrator.MigrateInitialCatalogAsync()).Status);
            Assert.Equal(MigrationStatus.CreateNewCatalog, (await migrator.MigrateCatalogAsync(missing)).Status);
            Assert.Equal(MigrationStatus.Failure, (await migrator.MigrateCatalogAsync(broken)).Status);
            Assert.Equal(MigrationStatus.MigratedNotNeed, (await migrator.MigrateCatalogAsync(current)).Status);
            // None of the four calls above counts as a migration.
            Assert.False(migrator.HasMigrationOccurred);

            SettingsProvider.DAMSettings.LastCatalogPath = old;
            var result = await migrator.MigrateInitialCatalogAsync();

            Assert.Equal(MigrationStatus.Success, result.Status);
            // The old catalog is upgraded in place, so the reported new path is the old file.
            Assert.Equal(old, result.NewCatalogPath);
            Assert.True(migrator.HasMigrationOccurred);
            // Read back from disk: the version is raised to CatalogModel.CurrentVersion and the
            // image's path is kept.
            var upgraded = Sydalin.DAM.Core.DBContext.Read(old);
            Assert.Equal(CatalogModel.CurrentVersion, upgraded.Version);
            Assert.Equal("/p/a.jpg", Assert.Single(upgraded.Images).FilePath);
        }

        [Fact]
        public async Task CatalogPathComesFromTheArgumentThenSettingsThenTheDefault()
        {
            using var session = new CatalogSession();
            var paths = new DAMPathsProvider("Sydalin4");
            var defaultPath = paths.CatalogPathsProvider.CurrentCatalogFilePath;
            var file = Path.Combine(session.Folder, "given.sydalin");

            // With no argument and no dialog, the provider's current catalog file is used.
            Assert.Equal(defaultPath, await new CatalogPathCreator(paths, null, null).GetCatalogPathAsync());
            Assert.Equal(file, await new CatalogPathCreator(paths, null, null, file).GetCatalogPathAsync());
            // A folder argument gets the catalog file Sydalin4.sydalin inside it.
            Assert.Equal(Path.Combine(session.Folder, "Sydalin4.sydalin"),
                await new CatalogPathCreator(paths, null, null, session.Folder).GetCatalogPathAsync());

            var last = Path.Combine(session.Folder, "last.sydalin");
            File.WriteAllText(last, "{}");
            SettingsProvider.DAMSettings.LastCatalogPath = last;
            var dialog = new ChoosingCatalogDialog("unused");
            // A stored last catalog that exists is returned without showing the dialog.
            Assert.Equal(last, await new CatalogPathCreator(paths, null, dialog).GetCatalogPathAsync());
            Assert.Null(dialog.AskedFor);
        }

        [Fact]
        public async Task MissingLastCatalogIsHandedToTheDialogAndItsAnswerOpened()
        {
            using var session = new CatalogSession();
            var gone = Path.Combine(session.Folder, "gone.sydalin");
            var chosen = Path.Combine(session.Folder, "chosen.sydalin");
            SettingsProvider.DAMSettings.LastCatalogPath = gone;
            var dialog = new ChoosingCatalogDialog(chosen);
            var container = session.Resolve();

            await container.InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, dialog));

            // The dialog receives the missing path. Its answer is then created on disk and kept as
            // the last catalog.
            Assert.Equal(gone, dialog.AskedFor);
            Assert.True(File.Exists(chosen));
            Assert.Equal(chosen, SettingsProvider.DAMSettings.LastCatalogPath);
        }
    }
}
