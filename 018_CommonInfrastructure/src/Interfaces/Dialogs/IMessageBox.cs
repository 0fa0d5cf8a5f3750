/*
 * A message box with overloads that add a caption and a button set, plus warning and error
 * variants; each returns a DialogResult.
 */
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IMessageBox
    {
        DialogResult Show(string message);
        DialogResult Show(string caption, string message);
        DialogResult Show(string caption, string messageBoxText, CustomMessageBoxButton button);

        DialogResult ShowWarning(string caption, string text);
        DialogResult ShowError(string caption, string text);
    }
}
