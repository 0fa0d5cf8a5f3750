/*
 * Shows a message box by building a new view window for every call and reading back the button the
 * user chose. InitializeDialog creates the view, subscribes OnMessageDialogClosed to its close
 * event, and picks the owner and startup placement. Show then displays the view without waiting.
 * ShowDialog blocks in the view and afterwards returns whatever result the close handler last
 * stored.
 */
using System;
using System.Windows;
using Common.CustomMessageBox.Interfaces;
using Common.CustomMessageBox.Views;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.DataModels.Dialogs;

namespace Common.CustomMessageBox
{
    using MessageBox = System.Windows.MessageBox;

    public class CustomMessageBox
    {
        private static ICustomMessageBoxView _dialogView;
        /// <summary>
        /// This field is static and shared by every call. Only the close handler writes it and it
        /// is never reset, so it holds the most recent result from any dialog.
        /// </summary>
        private static MessageBoxResult _dialogResult;

        /// <inheritdoc />
        public static new void Show(MessageBoxInfo info)
        {
            InitializeDialog();
            _dialogView.Show(info);
        }

        /// <inheritdoc />
        public static new MessageBoxResult ShowDialog(MessageBoxInfo info)
        {
            InitializeDialog();
            _dialogView.ShowDialog(info);

            return _dialogResult;
        }

        private static void InitializeDialog()
        {
            var owner = Application.Current.MainWindow;
            _dialogView = new CustomMessageBoxView();
            _dialogView.MessageBoxClosed += OnMessageDialogClosed;

            try
            {
                if (owner != null && owner.IsVisible)
                {
                    _dialogView.Owner = owner;
                    _dialogView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    _dialogView.WindowStartupLocation = WindowStartupLocation.Manual;
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        private static void OnMessageDialogClosed(object sender, MessageBoxResult e)
        {
            _dialogResult = e;
        }
    }
}
