/*
 * Relays history notifications from the Prism event aggregator to the public callback fields, and
 * binds the shared undo, redo and jump-to-step commands to the current document's history service.
 * Init runs from the constructor, so the subscriptions and bindings exist as soon as the model is
 * built. The command actions read _document only when they run, so they act on the document from
 * the latest NewDocumentCreated event.
 */
using static Common.Core.Events.DocumentEvents;
using static Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;
using Sydalin.Core.Documents;
using System.Collections.Generic;
using Unity;

namespace Common.UI.Controls.History.Models
{
    /// <summary>
    /// Passes history events from the event aggregator on to the screen and forwards undo/redo
    /// calls to the shared history commands, whose handlers move the current document through its
    /// history.
    /// </summary>
    public class HistoryStepsModel
    {
        private readonly IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;
        /// <summary>
        /// Shared command set from the mediator container; Init overwrites the ActionExecute of its
        /// Undo, Redo and HistoryStep commands.
        /// </summary>
        private HistoryCommandManager _historyCommands;
        private ISydalinImageDocument _document;

        public HistoryStepsModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            Init();
        }

        private void Init()
        {
            // UIThread delivery means the re-raised callbacks run on the dispatcher thread, so
            // their handlers may touch bound UI state directly.
            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<StepsChanged>().Subscribe(OnHistoryStepsChanged, ThreadOption.UIThread);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _historyCommands = _mediatorContainer.HistoryCommands;

            // The true argument keeps a strong reference to this lambda; Prism otherwise holds
            // subscribers weakly, and a lambda with no other reference could be collected,
            // silently dropping document updates. The cast throws if the payload is not an
            // ISydalinImageDocument.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => _document = (ISydalinImageDocument)document, ThreadOption.UIThread, true);
            // Each action starts the async history call and hands the task to DontAwaitLogError
            // instead of awaiting it, so Execute returns before the document has changed; the
            // deserializer is resolved anew on every call.
            _historyCommands.Undo.ActionExecute = () =>
                _document.HistoryService.UndoAsync(_document, GetDeserializeSpecific(), _document.CancellationToken).DontAwaitLogError();
            _historyCommands.Redo.ActionExecute = () =>
                _document.HistoryService.RedoAsync(_document, GetDeserializeSpecific(), _document.CancellationToken).DontAwaitLogError();
            _historyCommands.HistoryStep.ActionExecute = stepGuid =>
                _document.HistoryService.ToStepAsync(_document, GetDeserializeSpecific(), stepGuid, _document.CancellationToken).DontAwaitLogError();
        }

        /// <summary>
        /// Reads a step's state back into the document.
        /// </summary>
        private static IDeserializeSpecific<ISydalinImageDocument> GetDeserializeSpecific() =>
            IOContainer.Instance.Resolve<IDeserializeSpecific<ISydalinImageDocument>>();

        private void OnHistoryCurrentStepChanged(string historyFileName)
        {
            RaiseHistoryCurrentStepChanged(historyFileName);
        }

        private void OnHistoryStepsChanged(IEnumerable<IHistoryStepInfo> listHistorySteps)
        {
            RaiseHistoryStepsListChanged(listHistorySteps);
        }

        public void UndoExecute()
        {
            _historyCommands.Undo.Execute();
        }

        public bool UndoCanExecute()
        {
            return _historyCommands.Undo.CanExecute();
        }

        public void RedoExecute()
        {
            _historyCommands.Redo.Execute();
        }

        public bool RedoCanExecute()
        {
            return _historyCommands.Redo.CanExecute();
        }

        /// <summary>
        /// Blocks history navigation while one of the four calibration or measurement modules is
        /// current; with EchoMonitoringView the result is false, and with any other module it stays
        /// true.
        /// </summary>
        public bool CanExecuteUndoRedoHistory() 
        {
            bool result = true;
            NavigationToViewEnum currentView = NavigationManager.Instance.GetCurrentModule();
            if (currentView == NavigationToViewEnum.Calibration || currentView == NavigationToViewEnum.CalibrationWorkFlow
                            || currentView == NavigationToViewEnum.AttenuationMeasurement || currentView == NavigationToViewEnum.EchoMonitoringView)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// These are public delegate fields rather than events: assigning one replaces the previous
        /// handler, and raising does nothing while the field is null.
        /// </summary>
        public System.Action<IEnumerable<IHistoryStepInfo>> HistoryStepsListChanged;

        private void RaiseHistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            HistoryStepsListChanged?.Invoke(list);
        }

        public System.Action<string> HistoryCurrentStepChanged;

        private void RaiseHistoryCurrentStepChanged(string fileName)
        {
            HistoryCurrentStepChanged?.Invoke(fileName);
        }

        public System.Action HistoryCanExecuteAction;
        public System.Action ResetHistoryCanExecuteAction;
        public System.Action UndoCanExecuteAction;
        public System.Action RedoCanExecuteAction;
    }
}
