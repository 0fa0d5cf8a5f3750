/*
 * Backs the outer batch window, which hosts one batch screen at a time through CurrentViewModel
 * and exposes a title and header height for binding. Each setter raises a change notification, so
 * the window updates when the screen is swapped. Closing first runs the current screen's OnClose
 * hook and then asks the shared mediator to close the whole batch.
 */
using Common.BatchProcessing.ViewModels.Base;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels
{
    public class BatchWindowViewModel : ObservableItem
    {
        private BatchBaseViewModel _currentViewModel;
        private DelegateCommand _closeCommand;
        private string _title;

        private ICommonCommandMediatorContainer _mediatorContainer;

        private int _headerHeight = 47;

        public BatchWindowViewModel()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        public int HeaderHeight
        {
            get { return _headerHeight; }
            set
            {
                _headerHeight = value;
                RaisePropertyChanged(nameof(HeaderHeight));
            }
        }

        public BatchBaseViewModel CurrentViewModel
        {
            get => _currentViewModel;
            set
            {
                _currentViewModel = value;
                RaisePropertyChanged(nameof(CurrentViewModel));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(Close));

        private void Close()
        {
            // Guards the case where no screen has been assigned yet; closing still goes on to the
            // mediator.
            if (_currentViewModel != null)
                _currentViewModel.OnClose();
            _mediatorContainer.BatchCommands.CloseBatch.Execute();
        }
    }
}
