/*
 * Tries to show the dialog and returns the outcome as a bool.
 */
namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IUpdateWindowsDialog
    {
        bool TryShowDialog();
    }
}
