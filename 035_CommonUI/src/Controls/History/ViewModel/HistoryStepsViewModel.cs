/*
 * Presents the history step list and keeps the undo, redo, save and reset commands in line with
 * it. The HistoryStepsModel pushes new step lists and the current step id through events. The view
 * model copies the list, selects the matching step and refreshes reset availability. It also
 * installs its own can-execute predicates on the shared mediator's undo, redo and save commands. A
 * selected step is sent to the mediator's HistoryStep command.
 */
namespace Common.UI.Controls.History.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Prism.Commands;
    using Prism.Events;

    using Common.Core.Interfaces;
    using Common.Infrastructure.Mediators;
    using Common.MVVM;
    using Common.UI.Controls.History.Models;

    public class HistoryStepsViewModel : ObservableItem
    {
        private readonly HistoryStepsModel _historyStepsModel;
        private ObservableCollection<IHistoryStepInfo> _historyStepsList;
        private IHistoryStepInfo _selectedHistoryStep;
        /// <summary>
        /// Id of the step the model last reported as current. It is used to avoid re-running a step
        /// that is already applied.
        /// </summary>
        private string _selectedHistoryStepGuid;
        private ICommonCommandMediatorContainer _mediatorContainer;

        private DelegateCommand _resetHistoryCommand;
        private DelegateCommand _historyStepCommand;

        public ObservableCollection<IHistoryStepInfo> HistoryStepsList
        {
            get => _historyStepsList;
            set
            {
                if (_historyStepsList != value)
                {
                    _historyStepsList = value;
                    RaisePropertyChanged(nameof(HistoryStepsList));
                }
            }
        }

        public IHistoryStepInfo SelectedHistoryStep
        {
            get => _selectedHistoryStep;
            set
            {
                if (_selectedHistoryStep != value)
                {
                    _selectedHistoryStep = value;
                    RaisePropertyChanged(nameof(SelectedHistoryStep));
                }
            }
        }

        public DelegateCommand HistoryStepCommand =>
            _historyStepCommand ?? (_historyStepCommand = new DelegateCommand(HistoryStepCommandExecute));

        public DelegateCommand ResetHistoryCommand =>
             _resetHistoryCommand ?? (_resetHistoryCommand = new DelegateCommand(ResetHistoryCommandExecute, ResetHistoryCommandCanExecute));

        public HistoryStepsViewModel(IEventAggregator eventAggregator, HistoryStepsModel model = null)
        {
            // A model can be injected; otherwise one is created on the given event aggregator.
            _historyStepsModel = model ?? new HistoryStepsModel(eventAggregator);
            Init();
        }

        public bool HistoryCommandCanExecute()
        {
            // True only when there are at least two steps and the model allows undo/redo. A null
            // list yields false, because the lifted comparison null > 1 is false.
            return HistoryStepsList?.Count > 1 && _historyStepsModel.CanExecuteUndoRedoHistory();
        }

        private void Init()
        {
            // Lets the model trigger a refresh of the reset command's availability.
            _historyStepsModel.ResetHistoryCanExecuteAction = ResetHistoryCommand.RaiseCanExecuteChanged;
            _historyStepsModel.HistoryStepsListChanged += HistoryStepsListChanged;
            _historyStepsModel.HistoryCurrentStepChanged += HistoryCurrentStepChanged;

            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            _mediatorContainer.HistoryCommands.Redo.FunctionCanExecute = RedoCommandCanExecute;
            _mediatorContainer.HistoryCommands.Undo.FunctionCanExecute = UndoCommandCanExecute;
            // Save availability uses the same rule as undo.
            _mediatorContainer.FilesCommands.Save.FunctionCanExecute = UndoCommandCanExecute;
        }

        private void HistoryCurrentStepChanged(string id)
        {
            // The id is stored before the selection is set. A step command that follows this
            // selection then sees a matching Guid and does nothing. An id not found in the list
            // clears the selection.
            _selectedHistoryStepGuid = id;
            var historyItem = HistoryStepsList?.FirstOrDefault(x => x.Guid == id);
            SelectedHistoryStep = historyItem;
            RaiseCanExecuteHistoryCommandChanged();
        }

        private void HistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            // Each update replaces the collection rather than editing it, which raises a change
            // notification for HistoryStepsList.
            HistoryStepsList = new ObservableCollection<IHistoryStepInfo>(list);
            RaiseCanExecuteHistoryCommandChanged();
        }

        private void RaiseCanExecuteHistoryCommandChanged()
        {
            ResetHistoryCommand.RaiseCanExecuteChanged();
        }

        private void ResetHistoryCommandExecute()
        {
            // Only moves the selection to the last step. The can-execute check rules out an empty
            // list, where Count - 1 would be -1.
            SelectedHistoryStep = HistoryStepsList?[HistoryStepsList.Count - 1];
        }



        private bool ResetHistoryCommandCanExecute()
        {
            // Reset is available whenever there are steps and the selection is not the last step,
            // including when nothing is selected.
            return HistoryStepsList != null && HistoryStepsList.Count > 0 && SelectedHistoryStep != HistoryStepsList[HistoryStepsList.Count - 1];
        }

        private void HistoryStepCommandExecute()
        {
            // Skips when nothing is selected or when the selection already is the current step
            // reported by the model.
            if (SelectedHistoryStep == null || _selectedHistoryStepGuid == SelectedHistoryStep.Guid)
            {
                return;
            }

            try
            {
                _mediatorContainer.HistoryCommands.HistoryStep.Execute(SelectedHistoryStep.Guid);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        private bool UndoCommandCanExecute()
        {
            // Undo is offered only when a step is selected and it is not the last item in the
            // list. All comparisons here are by reference.
            return HistoryStepsList != null 
                && SelectedHistoryStep != null
                && SelectedHistoryStep != HistoryStepsList[HistoryStepsList.Count - 1] 
                &&
                _historyStepsModel.CanExecuteUndoRedoHistory();
        }

        private bool RedoCommandCanExecute()
        {
            // Redo mirrors undo at the other end: the selected step must not be the first item.
            return HistoryStepsList != null
                && SelectedHistoryStep != null
                && SelectedHistoryStep != HistoryStepsList[0]
                &&
                _historyStepsModel.CanExecuteUndoRedoHistory();
        }
    }
}
