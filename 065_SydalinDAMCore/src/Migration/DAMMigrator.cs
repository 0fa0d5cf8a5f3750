/*
 * Reports, as a MigrationResult, where a catalog file stands against the current version. The
 * initial check takes the last path from settings and passes an existing file on. The file check
 * runs on a worker thread, reads the catalog, and rewrites an older one with the current version,
 * which sets HasMigrationOccurred.
 */
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Migration;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Core.Migration
{
    /// <summary>
    /// Brings catalog files of an older version up to the current one. A path with no file means
    /// a new catalog; a file that cannot be read is a failure.
    /// </summary>
    public class DAMMigrator : IMigrator
    {
        /// <summary>
        /// This stays false until a rewrite has been written. Nothing resets it, so once true it
        /// stays true for this instance.
        /// </summary>
        public bool HasMigrationOccurred { get; private set; }

        /// <summary>
        /// The settings file has had one format so far, so there is nothing to convert.
        /// </summary>
        public void MigrateSettings()
        {
        }

        public Task<MigrationResult> MigrateInitialCatalogAsync()
        {
            var lastPath = SettingsProvider.DAMSettings.LastCatalogPath;
            // An empty path or a missing file ends here without touching the disk, as
            // MigratedNotNeed; MigrateCatalogAsync calls a missing file a new catalog instead.
            if (string.IsNullOrEmpty(lastPath) || !File.Exists(lastPath))
            {
                return Task.FromResult(new MigrationResult { Status = MigrationStatus.MigratedNotNeed, NewCatalogPath = lastPath });
            }

            return MigrateCatalogAsync(lastPath);
        }

        public Task<MigrationResult> MigrateCatalogAsync(string newCatalogFilePath)
        {
            return Task.Run(() =>
            {
                if (!File.Exists(newCatalogFilePath))
                {
                    return new MigrationResult { Status = MigrationStatus.CreateNewCatalog, NewCatalogPath = newCatalogFilePath };
                }

                CatalogModel catalog;
                try
                {
                    catalog = DBContext.Read(newCatalogFilePath);
                }
                catch (System.Exception)
                {
                    return new MigrationResult { Status = MigrationStatus.Failure, NewCatalogPath = newCatalogFilePath };
                }

                if (catalog == null)
                {
                    return new MigrationResult { Status = MigrationStatus.Failure, NewCatalogPath = newCatalogFilePath };
                }

                // A file of equal or newer version is left as it is; for example, version 1
                // against CurrentVersion 1 is not rewritten.
                if (catalog.Version >= CatalogModel.CurrentVersion)
                {
                    return new MigrationResult { Status = MigrationStatus.MigratedNotNeed, NewCatalogPath = newCatalogFilePath };
                }

                // The version is raised before serializing so that the written file records it; a
                // write error here is not caught and faults the returned task.
                catalog.Version = CatalogModel.CurrentVersion;
                File.WriteAllText(newCatalogFilePath, Newtonsoft.Json.JsonConvert.SerializeObject(catalog, Newtonsoft.Json.Formatting.Indented));
                HasMigrationOccurred = true;
                return new MigrationResult { Status = MigrationStatus.Success, NewCatalogPath = newCatalogFilePath };
            });
        }
    }
}
