/*
 * Bridges the crop toolbar and the rest of the app over a Prism event aggregator. The ...Changing
 * methods publish requests outward as events. Init subscribes to the matching ...Changed events
 * and forwards each payload to a public Action callback that an owner assigns. Callbacks left null
 * are skipped, and every subscription is delivered on the UI thread.
 */
using Common.Infrastructure.DataModels;
using static Common.Infrastructure.Events.CropEvents;
using static Common.Infrastructure.Events.PopupEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Common.Crop.Models
{
    public class CropToolbarModel
    {
        /// <summary>
        /// Taken from EventContainer.EventInstance in the constructor rather than passed in, and
        /// all publishing and subscribing goes through it.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Callback fields set by the owner, each invoked from a matching handler below on the UI
        /// thread.
        /// </summary>
        public Action<int> CropWidthChanged;
        public Action<int> CropHeightChanged;
        public Action<CropMode> CropModeChanged;
        public Action<bool> CropEnabledChanged;
        public Action<double> AngleChanged;
        public Action PopupClosed;
        public Action<bool> CropIsGoldenRatioChanged;

        public CropToolbarModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Subscriptions start at construction. Events that arrive before a callback is
            // assigned find it null and are dropped.
            Init();
        }

        public void CropReset()
        {
            _eventAggregator.GetEvent<CropResetEvent>().Publish(false);
        }

        public void CropModeChanging(CropMode cropMode)
        {
            _eventAggregator.GetEvent<CropModeChangingEvent>().Publish(cropMode);
        }

        public void AngleChanging(double angle)
        {
            _eventAggregator.GetEvent<CropAngleChangingEvent>().Publish(angle);
        }

        public void IsAngleChanging(bool isAngleChanging)
        {
            _eventAggregator.GetEvent<CropAngleIsChangingEvent>().Publish(isAngleChanging);
        }

        public void CropWidthChanging(int width)
        {
            _eventAggregator.GetEvent<CropWidthChangingEvent>().Publish(width);
        }

        public void CropHeightChanging(int height)
        {
            _eventAggregator.GetEvent<CropHeightChangingEvent>().Publish(height);
        }

        public void CropIsGoldenRatioChanging(bool isGoldenRatio)
        {
            _eventAggregator.GetEvent<CropIsGoldenRatioChangingEvent>().Publish(isGoldenRatio);
        }

        /// <summary>
        /// Publishes the start (true) or end (false) of an angle manipulation as an event separate
        /// from the angle values themselves.
        /// </summary>
        public void CropAngleManipulationChanged(bool isStarted)
        {
            _eventAggregator.GetEvent<CropAngleManipulationEvent>().Publish(isStarted);
        }

        private void Init()
        {
            // keepSubscriberReferenceAlive is false, so Prism keeps only a weak reference to this
            // model. Something else must hold the model, or its handlers stop being called once it
            // is collected.
            _eventAggregator.GetEvent<CropAngleChangedEvent>().Subscribe(OnCropAngleChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropModeChangedEvent>().Subscribe(OnCropModeChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropWidthChangedEvent>().Subscribe(OnCropWidthChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropHeightChangedEvent>().Subscribe(OnCropHeightChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CropIsGoldenRatioChangedEvent>().Subscribe(OnCropIsGoldenRatioChangedEvent, ThreadOption.UIThread, false);
        }

        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            // Only a null payload raises PopupClosed, and any non-null control is ignored.
            if (control == null)
            {
                RaisePopupClosed();
            }            
        }

        private void OnCropModeChangedEvent(CropMode cropMode)
        {
            CropModeChanged?.Invoke(cropMode);
        }

        private void OnCropAngleChangedEvent(double angle)
        {
            AngleChanged?.Invoke(angle);
        }

        private void OnCropHeightChangedEvent(int height)
        {
            CropHeightChanged?.Invoke(height);
        }

        private void OnCropWidthChangedEvent(int width)
        {
            CropWidthChanged?.Invoke(width);
        }

        private void RaiseCropEnabledChanged(bool isEnable)
        {
            CropEnabledChanged?.Invoke(isEnable);
        }

        private void RaisePopupClosed()
        {
            PopupClosed?.Invoke();
        }

        private void OnCropIsGoldenRatioChangedEvent(bool isGoldenRatio)
        {
            CropIsGoldenRatioChanged?.Invoke(isGoldenRatio);
        }
    }
}
