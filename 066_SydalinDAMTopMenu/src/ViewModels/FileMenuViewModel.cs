using System.Windows;
using Common.MVVM;
using Prism.Commands;

namespace Sydalin.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// The File menu. Its catalog items follow the top menu's content state; Exit is always on.
    /// </summary>
    public class FileMenuViewModel : ObservableItem
    {
        private bool _isContentEnabled;
        private DelegateCommand _exitCommand;

        public bool IsContentEnabled
        {
            get => _isContentEnabled;
            set => SetProperty(ref _isContentEnabled, value);
        }

        /// <summary>
        /// Closes the main window, which shuts the application down.
        /// </summary>
        public DelegateCommand ExitCommand => _exitCommand ?? (_exitCommand = new DelegateCommand(() => Application.Current?.MainWindow?.Close()));
    }
}
