/*
 * Turns progress messages from the shared Prism event aggregator into plain .NET events for one
 * view model. ShowProgress and HideProgress arrive on the UI thread. They drive visibility,
 * optional UI blocking, and forwarding from whichever ProgressInfo is current. Cancellation goes
 * out as a CancelProgress publication, which this class also receives and passes to that
 * ProgressInfo.
 */
using Common.Infrastructure.DataModels;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.ProgressIndicator.Models
{
    class ProgressIndicatorModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The last ProgressInfo shown. It stays set after HideProgress, so a later cancel still
        /// reaches it.
        /// </summary>
        private ProgressInfo _currentProgressInfo;
        /// <summary>
        /// Only the first ShowProgress after a hide finds this false, so visibility and blocking
        /// are raised once per run.
        /// </summary>
        private bool _progressVisible;

        public event System.Action<bool> IsVisibleChanged;
        public event System.Action<ProgressInfo> ProgressChanged;
        public event System.Action<double> CurrentProgressPercentChanged;
        public event System.Action<int> TotalProgressChanged;

        #endregion

        #region Constructors

        public ProgressIndicatorModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        public void RequestCancelOperation()
        {
            // This model also subscribes to CancelProgress, so the publication comes back to
            // OnCancelProgress as well as to any other subscribers.
            _eventAggregator.GetEvent<CancelProgress>().Publish();
        }

        #region Event Handling Methods

        private void Init()
        {
            _eventAggregator.GetEvent<ShowProgress>().Subscribe(OnShowProgress, ThreadOption.UIThread);
            _eventAggregator.GetEvent<HideProgress>().Subscribe(OnHideProgress, ThreadOption.UIThread);
            // No thread option is given, so the handler runs on the publishing thread, and Cancel
            // is called before Publish returns.
            _eventAggregator.GetEvent<CancelProgress>().Subscribe(OnCancelProgress);
        }

        private void OnCancelProgress()
        {
            _currentProgressInfo?.Cancel();
        }

        private void OnShowProgress(ProgressInfo progressInfo)
        {
            if (progressInfo == null)
            {
                return;
            }

            if (!_progressVisible)
            {
                _progressVisible = true;
                RaiseIsVisibleChanged(_progressVisible);

                // BlockUI is checked only on that first show; a later ProgressInfo with BlockUI
                // set does not block while already visible.
                if (progressInfo.BlockUI)
                {
                    RaiseBlockUnblockUI(_progressVisible);
                }

            }

            RaiseProgressChanged(progressInfo);
        }

        private void OnHideProgress()
        {
            _progressVisible = false;
            RaiseIsVisibleChanged(_progressVisible);
            // UnblockUI goes out on every hide, whether or not a block was published.
            RaiseBlockUnblockUI(_progressVisible);
        }

        private void RaiseIsVisibleChanged(bool isVisible)
        {
            IsVisibleChanged?.Invoke(isVisible);
        }

        private void RaiseProgressChanged(ProgressInfo progressInfo)
        {
            // Showing the same instance again changes nothing here; its updates come through its
            // own events. Old handlers are detached first, so a replaced ProgressInfo stops
            // driving the display.
            if (!ReferenceEquals(_currentProgressInfo, progressInfo))
            {
                if (_currentProgressInfo != null)
                {
                    _currentProgressInfo.ProgressPercentChanged -= OnProgressPercentChanged;
                    _currentProgressInfo.ProgressTotalChanged -= OnTotalProgressChanged;
                }
                _currentProgressInfo = progressInfo;
                _currentProgressInfo.ProgressPercentChanged += OnProgressPercentChanged;
                _currentProgressInfo.ProgressTotalChanged += OnTotalProgressChanged;

                ProgressChanged?.Invoke(_currentProgressInfo);
            }
        }

        private void OnTotalProgressChanged(int processedItems)
        {
            TotalProgressChanged?.Invoke(processedItems);
        }

        private void OnProgressPercentChanged(double percent)
        {
            CurrentProgressPercentChanged?.Invoke(percent);
        }
        
        private void RaiseBlockUnblockUI(bool doBlock)
        {
            if (doBlock)
            {
                _eventAggregator.GetEvent<BlockUI>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<UnblockUI>().Publish();
            }
        }

        #endregion
    }
}
