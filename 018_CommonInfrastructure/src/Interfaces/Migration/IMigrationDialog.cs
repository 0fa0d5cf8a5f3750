/*
 * Declares the migration dialogs: confirming with the old folder path, reporting failure or
 * success, and showing progress for a given task.
 */
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;

namespace Common.Infrastructure.Interfaces.Migration
{
    public interface IMigrationDialog
    {
        Task<MigrationResult> ShowConfirmMigrationAsync(string oldFolderPath);
        Task<MigrationResult> ShowMigrationFailedAsync();
        Task ShowMigrationSuccessAsync(string catalogFilePath);
        Task ShowProgressAsync(Task migrateTask);
    }
}
