/*
 * Buttons of the restore-from-backup dialog; Create is 0 and therefore the default.
 */
namespace Common.Infrastructure.Enums.Dialogs;

public enum RestoreFromBackupDialogButton { Create, Restore, Open, Cancel }
