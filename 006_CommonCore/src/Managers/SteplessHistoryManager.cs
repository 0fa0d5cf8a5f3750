/*
 * Runs a local history session for the current image composer through a local operation manager,
 * and relays the image operation manager's step changing and changed events. StartLocalHistory and
 * FinishLocalHistory are guarded by _isLocalHistory, so a repeated start or finish does nothing.
 * Start attaches the relay handlers and may record the current layer's edit as the initial state.
 * Finish detaches them, dumps composer state while the operation manager still reports local
 * history, clears the initial edit id and raises HistoryFinished.
 */
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using MiplWrapper;

namespace Common.Core.Managers
{
    public class SteplessHistoryManager : ILocalHistoryManager
    {

        #region Constructors

        public SteplessHistoryManager(IImageComposerStorage imageComposerStorage, ILocalOperationManager localOperationManager, IImageOperationManager imageOperationManager, IHistoryNavigator historyNavigator)
        {
            this._composerStorage = imageComposerStorage;
            this._localOperationManager = localOperationManager;
            this.ImageOperationManager = imageOperationManager;
            this.HistoryNavigator = historyNavigator;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// sizeLocalHistory is passed on unchanged, and null is allowed.
        /// </summary>
        public void StartLocalHistory(int? sizeLocalHistory, string currentEditId)
        {
            if (!this._isLocalHistory)
            {
                // Removing first keeps the handlers from being attached twice; removing a handler
                // that is not attached does nothing.
                this.UnsubscribeHistoryEvents();
                this._localOperationManager.StartLocalHistory(sizeLocalHistory);
                this.SubscribeHistoryEvents();
                // Only the emptiness of currentEditId is checked; the stored id comes from
                // StoreCurrentEdit, or is null when there is no composer or layer.
                if (!string.IsNullOrEmpty(currentEditId))
                {
                    this._localOperationManager.InitialEditStateId = this._composerStorage.CurrentImageComposer?.CurrentLayer?.StoreCurrentEdit();
                }
                // Set last, so the flag only reads true once the operation manager has started and
                // the handlers are attached.
                this._isLocalHistory = true;
            }
        }

        public void FinishLocalHistory()
        {
            // Does nothing unless StartLocalHistory opened a session on this instance.
            if (this._isLocalHistory)
            {
                this.UnsubscribeHistoryEvents();
                // The operation manager's own flag is checked separately from _isLocalHistory, and
                // the state is dumped before that manager finishes its local history.
                if (this._localOperationManager.IsLocalHistory)
                {
                    this._composerStorage.CurrentImageComposer?.DumpState(false);
                }

                this._localOperationManager.FinishLocalHistory();
                this._localOperationManager.InitialEditStateId = null;
                this._isLocalHistory = false;
                // Raised after every field is reset, so handlers already see the session closed.
                this.HistoryFinished?.Invoke();
            }
        }

        /// <summary>
        /// Empty; states passed here have no effect.
        /// </summary>
        public void StateChanged(object state)
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Forwards the operation manager's event while a session is open.
        /// </summary>
        private void OnImageHistoryStepChanging()
        {
            this.ImageHistoryStepChanging?.Invoke();
        }

        private void OnImageHistoryStepChanged()
        {
            this.ImageHistoryStepChanged?.Invoke();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Called only from StartLocalHistory, right after UnsubscribeHistoryEvents.
        /// </summary>
        private void SubscribeHistoryEvents()
        {
            this.ImageOperationManager.ImageHistoryStepChanging += this.OnImageHistoryStepChanging;
            this.ImageOperationManager.ImageHistoryStepChanged += this.OnImageHistoryStepChanged;
        }

        private void UnsubscribeHistoryEvents()
        {
            this.ImageOperationManager.ImageHistoryStepChanging -= this.OnImageHistoryStepChanging;
            this.ImageOperationManager.ImageHistoryStepChanged -= this.OnImageHistoryStepChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read from the storage on each access, so it follows whichever composer is current.
        /// </summary>
        public IImageComposer ImageComposer => this._composerStorage.CurrentImageComposer;
        public IImageOperationManager ImageOperationManager { get; }
        public IHistoryNavigator HistoryNavigator { get; }

        #endregion

        #region Events

        public event Action ImageHistoryStepChanging;

        public event Action ImageHistoryStepChanged;

        public event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        public event Action? HistoryFinished;
        #endregion

        #region Fields

        private readonly IImageComposerStorage _composerStorage;
        private readonly ILocalOperationManager _localOperationManager;
        /// <summary>
        /// True from a successful StartLocalHistory until the matching FinishLocalHistory.
        /// </summary>
        private bool _isLocalHistory;

        #endregion
    }
}
