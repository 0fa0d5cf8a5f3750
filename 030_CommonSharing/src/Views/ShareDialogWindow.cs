using System.Windows;
using Common.Sharing.ViewModels;

namespace Common.Sharing.Views
{
    /// <summary>
    /// Opens the share dialog for a view model and keeps it open across page changes; after Close a
    /// later Show opens a new window.
    /// </summary>
    public class ShareDialogWindow
    {
        private readonly BaseShareViewModel _viewModel;
        private ShareDialog _window;

        public ShareDialogWindow(BaseShareViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Show()
        {
            if (_window != null)
            {
                _window.Activate();
                return;
            }

            _window = new ShareDialog { DataContext = _viewModel, Owner = Application.Current?.MainWindow };
            _window.Closed += (s, e) => _window = null;
            _window.Show();
        }

        public void Close()
        {
            _window?.Close();
        }
    }
}
