using Common.MVVM;
using Sydalin.DAM.Core.Containers;

namespace Sydalin.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// The menu bar over the main window. Items that need a catalog stay disabled until the
    /// container is set and the content is enabled.
    /// </summary>
    public class TopMenuViewModel : ObservableItem
    {
        private bool _isContentDisabled;
        private DAMContainer _container;

        public FileMenuViewModel FileMenuViewModel { get; }

        public DAMContainer Container
        {
            get => _container;
            private set
            {
                if (_container != value)
                {
                    _container = value;
                    RaisePropertyChanged(nameof(Container));
                    RaisePropertyChanged(nameof(IsContentEnabled));
                }
            }
        }

        public bool IsContentDisabled
        {
            get => _isContentDisabled;
            private set
            {
                if (_isContentDisabled != value)
                {
                    _isContentDisabled = value;
                    RaisePropertyChanged(nameof(IsContentDisabled));
                    RaisePropertyChanged(nameof(IsContentEnabled));
                }
            }
        }

        public bool IsContentEnabled => !IsContentDisabled && Container != null;

        public TopMenuViewModel(FileMenuViewModel fileMenuViewModel)
        {
            FileMenuViewModel = fileMenuViewModel;
        }

        public void SetContentDisabled(bool isDisabled)
        {
            IsContentDisabled = isDisabled;
            FileMenuViewModel.IsContentEnabled = IsContentEnabled;
        }

        public void SetContainer(DAMContainer container)
        {
            Container = container;
            FileMenuViewModel.IsContentEnabled = IsContentEnabled;
        }
    }
}
