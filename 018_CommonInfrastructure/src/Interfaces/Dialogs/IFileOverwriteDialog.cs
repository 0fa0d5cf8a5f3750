/*
 * Asks about a file name and returns a FileOverwriteEnum; the apply-to-all option stays off unless
 * the caller requests it.
 */
using Common.Infrastructure.Enums.Dialogs;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IFileOverwriteDialog
    {
        FileOverwriteEnum ShowDialog(string fileName, bool showApplyToAllOption = false);
    }
}
