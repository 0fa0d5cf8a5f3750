/*
 * Relays BlockUI and UnblockUI messages from the shared event aggregator, delivered on the UI
 * thread, as one UIEnabledChanged event: false for block, true for unblock.
 */
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.ProgressIndicator.Models
{
    class UIBlockerModel
    {
        #region Fields

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Starts false and is only passed on. Every message raises the event, even when the state
        /// does not change.
        /// </summary>
        private bool _uiEnabled;

        public event System.Action<bool> UIEnabledChanged;

        #endregion

        #region Constructors

        public UIBlockerModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        #region Event Handling Methods

        private void Init()
        {
            _eventAggregator.GetEvent<BlockUI>().Subscribe(OnBlockUI, ThreadOption.UIThread);
            _eventAggregator.GetEvent<UnblockUI>().Subscribe(OnUnblockUI, ThreadOption.UIThread);
        }

        private void OnBlockUI()
        {
            _uiEnabled = false;
            RaiseUIEnabledChanged(_uiEnabled);
        }

        private void OnUnblockUI()
        {
            _uiEnabled = true;
            RaiseUIEnabledChanged(_uiEnabled);
        }

        private void RaiseUIEnabledChanged(bool uiEnabled)
        {
            UIEnabledChanged?.Invoke(uiEnabled);
        }

        #endregion
    }
}
