/*
 * Relays compare and quick-compare visibility to view subscribers, gated by flags taken from
 * control settings. Quick-compare changes arrive through a Prism event that is subscribed once in
 * the constructor. Compare changes arrive from the render manager's IsCompareVisibleChanged, which
 * LoadModel attaches and UnloadModel detaches. LoadModel also hides the compare view in the image
 * state and tells listeners it is hidden.
 */
using System;
using Common.Core.Interfaces;
using static Common.Infrastructure.Events.UIEvents;
using Common.Core.Interfaces.ImageView;
using Prism.Events;

namespace Common.GLImageView.Models
{
    public class CompareVisibilityModel
    {
        #region Поля

        private readonly IRenderManager _renderManager;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Both flags are set in LoadModel and are false until then, so a notification arriving
        /// before loading is dropped.
        /// </summary>
        private bool _isCanCompare;
        private bool _isCanQuickCompare;

        #endregion

        #region События

        public event Action<bool> CompareVisibilityChanged;
        public event Action<bool> QuickCompareVisibilityChanged;

        #endregion

        #region Конструктор

        public CompareVisibilityModel(IRenderManager renderManager, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _renderManager = renderManager;
            Init();
        }

        #endregion

        #region Методы

        public void LoadModel(IControlSettings controlSettings)
        {
            // The handler reads the flags only when the event fires, so they take effect even
            // though they are assigned after subscribing.
            _renderManager.IsCompareVisibleChanged += OnImageCompareVisibilityChanged;
            _isCanCompare = controlSettings.IsCanCompare;
            _isCanQuickCompare = controlSettings.IsCanQuickCompare;
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            _renderManager.IsCompareVisibleChanged -= OnImageCompareVisibilityChanged;
        }

        #endregion

        #region Приватные методы

        private void Init()
        {
            // Handlers are delivered on the UI thread. The false argument makes the aggregator
            // keep only a weak reference to the handler.
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Subscribe(OnImageQuickCompareVisibilityChanged, ThreadOption.UIThread, false);
        }

        private void SetCurrentValues()
        {
            // Loading always starts with the compare view hidden. Listeners receive false even
            // when _isCanCompare is false, unlike in OnImageCompareVisibilityChanged.
            _renderManager.ImageState.SetIsCompareVisible(false);
            RaiseCompareVisibilityChanged(false);
        }

        private void OnImageCompareVisibilityChanged(bool isVisible)
        {
            if (_isCanCompare)
            {
                RaiseCompareVisibilityChanged(isVisible);
            }
        }

        private void OnImageQuickCompareVisibilityChanged(bool isVisible)
        {
            if (_isCanQuickCompare)
            {
                RaiseQuickCompareVisibilityChanged(isVisible);
            }
        }

        private void RaiseCompareVisibilityChanged(bool isVisible)
        {
            CompareVisibilityChanged?.Invoke(isVisible);
        }

        private void RaiseQuickCompareVisibilityChanged(bool isVisible)
        {
            QuickCompareVisibilityChanged?.Invoke(isVisible);
        }

        #endregion
    }
}
