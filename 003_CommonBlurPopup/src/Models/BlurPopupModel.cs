/*
 * Bridges Prism events to callbacks. On construction it takes the shared event aggregator and
 * subscribes on the UI thread, forwarding a published popup control to ShowPopup and any action
 * selection to ActionSelected. ClosedPopupEvent publishes a null control to signal that no popup
 * is active.
 */
using static Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using System.Windows.Controls;

namespace Common.BlurPopup.Models
{
    public class BlurPopupModel
    {
        protected readonly IEventAggregator _eventAggregator;

        public Action<UserControl> ShowPopup;
        public Action ActionSelected;

        public BlurPopupModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public void ClosedPopupEvent()
        {
            // This model's own handler ignores the null, since null fails the UserControl check in
            // OnPopupEnableChangedEvent.
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Publish((IEffectPopupControl)null);
        }

        private void Init()
        {
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Subscribe(OnActionSelectedEvent, ThreadOption.UIThread);
        }

        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            if (control is UserControl)
                RaiseUIEnabledChanged((UserControl)control);
        }

        private void RaiseUIEnabledChanged(UserControl control)
        {
            ShowPopup?.Invoke(control);
        }

        /// <summary>
        /// The flag's value is not used, so every selection fires the callback.
        /// </summary>
        private void OnActionSelectedEvent(bool isActionSelected)
        {
            ActionSelected?.Invoke();
        }
    }
}
