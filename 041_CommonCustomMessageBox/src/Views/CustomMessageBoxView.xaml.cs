/*
 * Hosts the message box view model in a window and turns its close requests into a closed window
 * that reports the result. Both show methods load the MessageBoxInfo into the view model, then set
 * the owner and placement, then open the window. When a button's close request arrives, the result
 * is stored and the window closes. OnViewClosed then passes the stored result on through
 * MessageBoxClosed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common.CustomMessageBox.Interfaces;
using Common.CustomMessageBox.ViewModels;
using Common.Infrastructure.DataModels.Dialogs;

namespace Common.CustomMessageBox.Views
{
    /// <summary>
    /// Interaction logic for CustomMessageBoxView.xaml
    /// </summary>

    public partial class CustomMessageBoxView : Window, ICustomMessageBoxView
    {
        private readonly CustomMessageBoxViewModel _messageBoxViewModel;
        private MessageBoxResult _messageDialogResult;

        public event EventHandler<MessageBoxResult> MessageBoxClosed;

        public CustomMessageBoxView()
        {
            InitializeComponent();

            _messageBoxViewModel = new CustomMessageBoxViewModel();
            _messageBoxViewModel.CloseRequest += OnCloseRequestEvent;

            DataContext = _messageBoxViewModel;
        }

        /// <inheritdoc />
        public new void ShowDialog(MessageBoxInfo info)
        {
            _messageBoxViewModel.Show(info);
            SetOwner();
            base.ShowDialog();
        }

        public void Show(MessageBoxInfo info)
        {
            _messageBoxViewModel.Show(info);
            SetOwner();
            base.Show();
        }

        /// <summary>
        /// Runs after CustomMessageBox has set the placement and replaces it: when there is no
        /// visible main window and no earlier owner, it uses CenterScreen rather than Manual.
        /// </summary>
        private void SetOwner()
        {
            try
            {
                var owner = Application.Current.MainWindow;
                if (owner != null && owner.IsVisible)
                {
                    Owner = owner;
                }

                WindowStartupLocation = Owner != null
                    ? WindowStartupLocation.CenterOwner
                    : WindowStartupLocation.CenterScreen;
            }
            catch
            {
                // In design mode application main window isn't available, can be ignored
            }
        }

        private void OnCloseRequestEvent(object sender, MessageBoxResult e)
        {
            _messageDialogResult = e;
            Close();
        }

        /// <summary>
        /// If the window closes without a close request, the stored result is still the default,
        /// None.
        /// </summary>
        private void OnViewClosed(object sender, EventArgs e)
        {
            this.MessageBoxClosed?.Invoke(this, _messageDialogResult);
        }

        private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
