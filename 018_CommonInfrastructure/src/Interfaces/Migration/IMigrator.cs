/*
 * Declares migration of settings and of the initial or a given catalog, plus a flag telling
 * whether migration occurred.
 */
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;

namespace Common.Infrastructure.Interfaces.Migration
{
    public interface IMigrator
    {
        bool HasMigrationOccurred { get; }

        void MigrateSettings();
        Task<MigrationResult> MigrateInitialCatalogAsync();
        Task<MigrationResult> MigrateCatalogAsync(string newCatalogFilePath);
    }
}
