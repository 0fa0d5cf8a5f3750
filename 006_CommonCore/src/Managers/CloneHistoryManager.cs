/*
 * Keeps the local undo/redo history for a clone-and-stamp session, where each step is a
 * CloneHistoryInfo holding clone and stamp points. StartLocalHistory clears the current clone,
 * restarts the local operation manager and begins relaying image history events.
 * AddOperationToUndoRedo records an operation only when a previous clone with an edit state id
 * exists, using that clone as the memento. StateChanged, called when a step is applied, makes the
 * given info current and reports its points to listeners.
 */
using Common.Core.Models.Brush;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing;
using Sydalin.DAM.Core.Models;
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;

namespace Common.Core.Managers
{
    public class CloneHistoryManager : ILocalHistoryManager
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly ILocalOperationManager _localOperationManager;

        /// <summary>
        /// Most recent clone state, used as the undo target for the next recorded operation.
        /// </summary>
        private CloneHistoryInfo _currentClone;

        public IImageComposer ImageComposer => _composerStorage.CurrentImageComposer;

        public IImageOperationManager ImageOperationManager { get; }
        public IHistoryNavigator HistoryNavigator { get; }

        /// <summary>
        /// Empty here means no clone info has been recorded or restored since the last start or
        /// finish, not that the operation stack is empty.
        /// </summary>
        public bool IsHistoryEmpty => _currentClone == null;

        public event Action ImageHistoryStepChanging;
        public event Action ImageHistoryStepChanged;
        public event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        public CloneHistoryManager(IImageComposerStorage imageComposerStorage, ILocalOperationManager localOperationManager, IImageOperationManager imageOperationManager, IHistoryNavigator historyNavigator)
        {
            _composerStorage = imageComposerStorage;
            _localOperationManager = localOperationManager;
            ImageOperationManager = imageOperationManager;
            HistoryNavigator = historyNavigator;
        }

        public void StartLocalHistory(int? sizeLocalHistory)
        {
            _currentClone = null;

            // Unsubscribing first keeps handlers from being attached twice when a session
            // restarts.
            UnsubscribeHistoryEvents();
            _localOperationManager.StartLocalHistory(sizeLocalHistory);
            SubscribeHistoryEvents();
            // An empty string is not a CloneHistoryInfo, so StateChanged leaves the current clone
            // null and raises no event.
            StateChanged(string.Empty);
        }

        public void FinishLocalHistory()
        {
            _currentClone = null;
            UnsubscribeHistoryEvents();
            _localOperationManager.FinishLocalHistory();
        }

        public void BeginLocalHistoryWithoutSteps()
        {
            _localOperationManager.BeginLocalHistoryWithoutSteps();
        }

        public void AddOperationToUndoRedo(CloneHistoryInfo cloneHistoryInfo)
        {
            // The first call after a start only sets the baseline; later calls record a step back
            // to the previous clone, provided that clone has a non-empty edit state id.
            if (!string.IsNullOrEmpty(_currentClone?.EditStateId))
            {
                var lastState = new Memento<CloneHistoryInfo>(_currentClone);
                var statefullModel = new CloneStatefullModel(cloneHistoryInfo, this);
                var maskOperation = new LocalRevertibleOperation<CloneHistoryInfo>(statefullModel, lastState);

                _localOperationManager.AddOperation(maskOperation, lastState);
            }

            _currentClone = cloneHistoryInfo;
        }

        public void StateChanged(object state)
        {
            var cloneHistoryInfo = state as CloneHistoryInfo;

            // A null or non-clone state clears the current clone without notifying listeners.
            if (cloneHistoryInfo != null)
            {
                LocalHistoryStepChanged?.Invoke(new CloneAndStampHistoryStepEventArgs(cloneHistoryInfo.ClonePoint, cloneHistoryInfo.StampPoint));
            }

            _currentClone = cloneHistoryInfo;
        }

        private void SubscribeHistoryEvents()
        {
            ImageOperationManager.ImageHistoryStepChanging += OnImageHistoryStepChanging;
            ImageOperationManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;
        }

        private void UnsubscribeHistoryEvents()
        {
            ImageOperationManager.ImageHistoryStepChanging -= OnImageHistoryStepChanging;
            ImageOperationManager.ImageHistoryStepChanged -= OnImageHistoryStepChanged;
        }

        private void OnImageHistoryStepChanging()
        {
            ImageHistoryStepChanging?.Invoke();
        }

        private void OnImageHistoryStepChanged()
        {
            ImageHistoryStepChanged?.Invoke();
        }
    }
}
