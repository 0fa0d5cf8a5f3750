/*
 * Builds a WinForms save dialog from the caller's filter string, with an empty directory and file
 * name and automatic extension appending. The caller owns the dialog.
 */
using System.Windows.Forms;

namespace Common.Infrastructure.Common
{
    public static class SaveFileDialogHelper
    {
        public static SaveFileDialog CreateSaveDialog(string extensionFilter)
        {
            return new SaveFileDialog
            {
                AddExtension = true,
                Filter = extensionFilter,
                InitialDirectory = string.Empty,
                FileName = string.Empty
            };
        }
    }
}
