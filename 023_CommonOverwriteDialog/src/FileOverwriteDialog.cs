/*
 * Shows a modal overwrite prompt for one file and returns the user's choice. The view and view
 * model are built and shown through the application dispatcher, so a caller on another thread
 * blocks until the window closes. The view model's result event writes the captured local and
 * closes the window. The value is read only after Invoke returns.
 */
using Common.Localizer.Helpers;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.OverwriteDialog.ViewModels;
using Common.OverwriteDialog.Views;
using System;
using System.Windows;

namespace Common.OverwriteDialog
{
    public class FileOverwriteDialog : IFileOverwriteDialog
    {
        private readonly Uri _appIcon;

        public FileOverwriteDialog(Uri appIcon) => _appIcon = appIcon;

        public FileOverwriteEnum ShowDialog(string fileName, bool showApplyToAllOption = false)
        {
            // If the window closes without a button, no result is raised and Skip is returned, so
            // no file is replaced without the user's choice.
            var result = FileOverwriteEnum.Skip;
            Application.Current.Dispatcher.Invoke(() =>
            {
                var view = new FileOverwriteDialogView();
                var viewModel = new FileOverwriteViewModel(_appIcon)
                {
                    Message = string.Format("\"{0}\" already exists. Do you want to replace it?".Translate(), fileName)
                };
                view.DataContext = viewModel;
                // The tick box is collapsed unless the caller asks for it, so a single-file prompt
                // never offers apply-to-all.
                view.ApplyToAll.Visibility = showApplyToAllOption ? Visibility.Visible : Visibility.Collapsed;
                view.Owner = Application.Current.MainWindow;
                view.Topmost = true;
                // Subscribe before ShowDialog, because ShowDialog blocks until the window closes
                // and a later subscription would never see a button press.
                viewModel.OnDialogResult += r =>
                {
                    result = r;
                    view.Close();
                };
                view.ShowDialog();
            });
            // Runs after the dialog has closed, so result holds either the raised choice or the
            // Skip default.
            return result;
        }
    }
}
