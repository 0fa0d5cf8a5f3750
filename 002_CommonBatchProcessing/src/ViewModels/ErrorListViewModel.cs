/*
 * Backs the 700 by 420 error list screen, shown with a header, which lists the full path of every
 * image in every bracket of the batch data passed to the constructor. The list is filled once, at
 * construction; OnNavigateTo replaces the held data without rebuilding it. The close command asks
 * the shared command mediator to end the batch.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.ViewModels.Base;
using Common.Infrastructure.Mediators;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels
{
    public class ErrorListViewModel : BatchBaseViewModel
    {
        public DelegateCommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(Close));

        private BatchData _data;
        private ObservableCollection<string> _unprocessed;
        private DelegateCommand _closeCommand;

        private ICommonCommandMediatorContainer _mediatorContainer;

        public ErrorListViewModel(BatchData data)
        {
            Width = 700;
            Height = 420;
            IsShowHeader = true;
            _data = data;

            _unprocessed = new ObservableCollection<string>();

            Init();
        }

        public ObservableCollection<string> Unprocessed
        {
            get => _unprocessed;
            set
            {
                _unprocessed = value;
                RaisePropertyChanged();
            }
        }

        public override bool IsRawDevelopApply => false;

        public override void OnNavigateTo(BatchData data)
        {
            _data = data;
        }

        /// <summary>
        /// Walks the brackets and then each bracket's images in order, so paths appear grouped by
        /// bracket. The mediator is resolved only after the list is filled.
        /// </summary>
        private void Init()
        {
            foreach (var bracket in _data.Brackets)
            {
                foreach (var image in bracket.Images)
                {
                    Unprocessed.Add(image.FullName);
                }
            }

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        private void Close()
        {
            _mediatorContainer.BatchCommands.CloseBatch.Execute();
        }

        public override void OnClose()
        {
        }
    }
}
