/*
 * Shows the auto-backup dialog for one catalog file path asynchronously and yields a
 * RestoreFromBackupDialogResult to await.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Structures.Dialog;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IRestoreFromBackupDialog
    {
        Task<RestoreFromBackupDialogResult> ShowAutoBackupDialogAsync(string catalogFilePath);
    }
}
