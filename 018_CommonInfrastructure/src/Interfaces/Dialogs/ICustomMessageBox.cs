/*
 * Shows a dialog built from a MessageBoxInfo and returns the resulting DialogResult.
 */
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface ICustomMessageBox
    {
        DialogResult ShowDialog(MessageBoxInfo info);
    }
}
