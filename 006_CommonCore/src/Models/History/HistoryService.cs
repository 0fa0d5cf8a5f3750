/*
 * Keeps a list of history steps, oldest first, with an index for the current one. Each new step is
 * the document state serialized to a file in the cache, named by a fresh Guid. Adding a step
 * serializes outside the lock, then appends under _syncRoot, dropping the redo tail, and reports
 * the list to HistoryManager. Undo, redo and jumps set the index and let HistoryManager restore
 * the document from the chosen step. An index of -1 means there are no steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels.History;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.HistoryStep;
using Common.Core.Services;
using Common.Infrastructure.Extensions;
using PListNet.Nodes;

namespace Common.Core.Models.History
{
    /// <summary>
    /// Undo history of one document. Every step is the document state written to its own file in
    /// the cache's history folder; steps are kept oldest first and undo, redo and jumps restore the
    /// document from the step's file.
    /// </summary>
    public class HistoryService : IHistoryService
    {
        private readonly IImageDocument _document;
        private readonly HistoryManager _historyManager;
        private readonly HistoryStepSerializer _historyStepSerializer;
        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;
        private readonly List<HistoryStepInfo> _steps = new List<HistoryStepInfo>();
        /// <summary>
        /// Guards _steps and _currentIndex in the add, replace, create and list paths; the index
        /// reads and MoveToAsync do not take it.
        /// </summary>
        private readonly object _syncRoot = new object();
        private int _currentIndex = -1;

        public HistoryService(IImageDocument document, HistoryManager historyManager, HistoryStepSerializer historyStepSerializer,
            IRenderManager renderManager, ILayersManager layersManager, IBrushService brushService)
        {
            _document = document.OrThrowIfNull(nameof(document));
            _historyManager = historyManager.OrThrowIfNull(nameof(historyManager));
            _historyStepSerializer = historyStepSerializer.OrThrowIfNull(nameof(historyStepSerializer));
            _renderManager = renderManager;
            _layersManager = layersManager;
            _brushService = brushService;
        }

        public event Action SaveHistoryStepStarted;
        public event Action SaveHistoryStepFinished;

        /// <summary>
        /// Null while the index is -1 or beyond the end of the list.
        /// </summary>
        public HistoryStepInfo CurrentHistoryStep => _currentIndex >= 0 && _currentIndex < _steps.Count ? _steps[_currentIndex] : null;

        public int HistoryStepsCount => _steps.Count;

        /// <summary>
        /// State loaded in place of a step whose file is missing.
        /// </summary>
        public DictionaryNode DefaultStep { get; private set; }

        public string LoadDocumentStepName => "Original";

        /// <summary>
        /// The index must be above zero, so the first step, normally the loaded document, can never
        /// be undone.
        /// </summary>
        public bool GetCanUndo() => _currentIndex > 0;

        public bool GetCanRedo() => _currentIndex < _steps.Count - 1;

        public Task UndoAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, CancellationToken cancellationToken) where T : IImageDocument
        {
            // Example: with the index at 2, undo restores step 1; with the index at 0, nothing
            // happens.
            return GetCanUndo() ? MoveToAsync(document, deserializeSpecific, _currentIndex - 1, cancellationToken) : Task.CompletedTask;
        }

        public Task RedoAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, CancellationToken cancellationToken) where T : IImageDocument
        {
            return GetCanRedo() ? MoveToAsync(document, deserializeSpecific, _currentIndex + 1, cancellationToken) : Task.CompletedTask;
        }

        /// <summary>
        /// fileName is the Guid of the step, which names its state file.
        /// </summary>
        public Task ToStepAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken) where T : IImageDocument
        {
            // A Guid that is not in the list leaves the state unchanged.
            var index = _steps.FindIndex(step => step.Guid == fileName);
            return index < 0 ? Task.CompletedTask : MoveToAsync(document, deserializeSpecific, index, cancellationToken);
        }

        public void AddExistingDBStep(HistoryStepInfo step, CancellationToken cancellationToken)
        {
            // Cancellation is checked only here, before any change is made.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            lock (_syncRoot)
            {
                // The step is appended as given, and no file is written for it.
                AppendStep(step);
            }

            RaiseStepsChanged();
        }

        public void AddStep(string stepName, CancellationToken token)
        {
            AddStep(new AddStepParameters(stepName), token);
        }

        /// <summary>
        /// Writes the step off the calling thread.
        /// </summary>
        public Task AddStepAsync(string stepName, CancellationToken cancellationToken)
        {
            // A token that is already cancelled stops the task before AddStep runs.
            return Task.Run(() => AddStep(stepName, cancellationToken), cancellationToken);
        }

        public void AddStep(AddStepParameters parameters, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Started and Finished bracket the save even when it throws; in that case the
            // exception skips RaiseStepsChanged.
            SaveHistoryStepStarted?.Invoke();
            try
            {
                // The state file is written outside the lock, so the lock covers only the list
                // update.
                var step = SaveStep(parameters.StepName, parameters.StepInfo);
                lock (_syncRoot)
                {
                    AppendStep(step);
                }
            }
            finally
            {
                SaveHistoryStepFinished?.Invoke();
            }

            RaiseStepsChanged();
        }

        public void ReplaceLastStepWith(string stepName, CancellationToken cancellationToken, string stepInfo = null)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            lock (_syncRoot)
            {
                if (_currentIndex >= 0)
                {
                    // Example: with five steps and the index at 2, steps 2 to 4 are removed and
                    // the index drops to 1, so the AddStep below puts the new step at index 2.
                    _steps.RemoveRange(_currentIndex, _steps.Count - _currentIndex);
                    _currentIndex--;
                }
            }

            AddStep(new AddStepParameters(stepName, stepInfo), cancellationToken);
        }

        public Task AddOriginalStepAsync()
        {
            return Task.Run(() =>
            {
                // The file is written before the lock is taken. The list is then reset, so this
                // step becomes the only one, at index 0.
                var step = CreateFirstStep();
                lock (_syncRoot)
                {
                    _steps.Clear();
                    _currentIndex = -1;
                    AppendStep(step);
                }

                RaiseStepsChanged();
            });
        }

        /// <summary>
        /// A first step without a name is the loaded document and gets LoadDocumentStepName.
        /// </summary>
        public void CreateHistory(List<HistoryStepInfo> steps, int currentStep)
        {
            lock (_syncRoot)
            {
                _steps.Clear();
                _steps.AddRange(steps);
                // Replaces the first entry with a copy that keeps its Guid, info, hash and
                // resources.
                if (_steps.Count > 0 && string.IsNullOrEmpty(_steps[0].StepName))
                {
                    var first = _steps[0];
                    _steps[0] = new HistoryStepInfo(first.Guid, LoadDocumentStepName, first.StepInfo, first.Hash, first.Resources);
                }

                // Example: a currentStep of 7 with three steps gives 2, and an empty list gives
                // -1; a negative currentStep is kept as it is.
                _currentIndex = Math.Min(currentStep, _steps.Count - 1);
            }

            RaiseStepsChanged();
        }

        /// <summary>
        /// Newest step first.
        /// </summary>
        public IEnumerable<IHistoryStepInfo> GetHistoryList()
        {
            lock (_syncRoot)
            {
                // Returns a new list, so callers can enumerate it without holding the lock.
                return _steps.AsEnumerable().Reverse().Cast<IHistoryStepInfo>().ToList();
            }
        }

        /// <summary>
        /// Counted from the oldest step.
        /// </summary>
        public int GetIndexOfCurrentHistoryStep() => _currentIndex;

        /// <summary>
        /// True only when checkPoint equals the current index, counted from the oldest step.
        /// </summary>
        public bool IsCheckPoint(int checkPoint) => checkPoint == _currentIndex;

        /// <summary>
        /// Writes the current state as the step of the loaded document without adding it.
        /// </summary>
        public HistoryStepInfo CreateFirstStep()
        {
            return SaveStep(LoadDocumentStepName, null);
        }

        public void CreateDefaultStep()
        {
            // The state node is kept in memory and not passed to NodeSerializer, so no step file
            // is made.
            DefaultStep = _historyStepSerializer.SerializeDocumentState(_document, null).StateNode;
        }

        private HistoryStepInfo SaveStep(string stepName, string stepInfo)
        {
            // The Guid both names the state file and identifies the step for ToStepAsync.
            var guid = Guid.NewGuid().ToString();
            var pathToStateFile = _document.CacheManager.GetNameHistoryStepFile(guid);
            var state = _historyStepSerializer.SerializeDocumentState(_document, pathToStateFile, true);
            // The hash and the resource names in the returned step come from the same serialized
            // state that is written here.
            NodeSerializer.TrySaveSerializedDocumentState(state.StateNode, pathToStateFile);
            return new HistoryStepInfo(guid, stepName, stepInfo, state.StepHash,
                new ResourcesInfo(state.OriginalFileName, state.CachedFilesNames));
        }

        /// <summary>
        /// A new step drops the steps that could have been redone.
        /// </summary>
        private void AppendStep(HistoryStepInfo step)
        {
            var firstDropped = _currentIndex + 1;
            // Example: with four steps and the index at 1, steps 2 and 3 are removed, and the new
            // step lands at index 2 and becomes current.
            _steps.RemoveRange(firstDropped, _steps.Count - firstDropped);
            _steps.Add(step);
            _currentIndex = _steps.Count - 1;
        }

        private async Task MoveToAsync<T>(T document, IDeserializeSpecific<T> deserializeSpecific, int index, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // The index changes before the restore finishes, so CurrentHistoryStep already names
            // the target while HistoryCurrentStepChanged runs.
            _currentIndex = index;
            await _historyManager.HistoryCurrentStepChanged(document, deserializeSpecific, _steps[index], _renderManager, _layersManager,
                _brushService, cancellationToken).ConfigureAwait(false);
        }

        private void RaiseStepsChanged()
        {
            // Sends the list, newest first, with the current Guid, or null when there is no
            // current step.
            _historyManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep?.Guid);
        }
    }
}
