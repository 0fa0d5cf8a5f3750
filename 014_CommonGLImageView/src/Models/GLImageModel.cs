/*
 * Connects the render manager and application-wide Prism events to the image view. It republishes
 * image data, size, orientation, grid-line and document-change notifications as its own events and
 * delegates. LoadModel attaches two render-manager handlers and three Prism subscriptions, keeping
 * the tokens. It then sends the current size and asks the render manager to render both the
 * original and the current image. UnloadModel sends null images, detaches everything and clears
 * the cached size. The cached _imageSize drops size notifications that repeat the last value.
 */
using System;
using System.Drawing;
using Common.Core.Interfaces;
using MiplWrapper;
using static Common.Core.Events.DocumentEvents;
using Common.Infrastructure.Models.FlipRotate;
using static Common.Infrastructure.Events.FlipRotateEvents;
using Prism.Events;
using static Common.Infrastructure.Events.UIEvents;
using Common.Core.DataModels;

namespace Common.GLImageView.Models
{
    public class GLImageModel
    {
        private readonly IRenderManager _renderManager;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Tokens returned by Subscribe in LoadModel. UnloadModel passes them to Unsubscribe.
        /// </summary>
        private SubscriptionToken _subscribeImageOrientation;
        private SubscriptionToken _subscribeGridLinesVisibilityChanged;
        private SubscriptionToken _subscribeDocumentContentChanged;

        /// <summary>
        /// Holds the last size passed to ImageSizeChanged. RaiseImageSizeChanged compares against
        /// it to suppress repeats.
        /// </summary>
        private Size _imageSize;

        #region События

        /// <summary>
        /// Срабатывает при изменении информации о размере изображения для отображения.
        /// </summary>
        public Action<Size> ImageSizeChanged;

        /// <summary>
        /// Срабатывает при изменении информации о цветовых характеристиках оригинального изображения.
        /// </summary>
        public event Action<ImageVary> ImageOriginalChanged;

        /// <summary>
        /// Срабатывает при изменении информации о цветовых характеристиках обрабатываемого изображения.
        /// </summary>
        public event Action<ImageVary> ImageCurrentChanged;

        /// <summary>
        /// Срабатывает при изменении информации об ориентации изображения.
        /// </summary>
        public event Action<ImageOrientationEnum> ImageOrientationChanged;

        /// <summary>
        /// Срабатывает при изменении информации о видимости сетки изображения.
        /// </summary>
        public event Action<bool> GridLinesVisibilityChanged;
        /// <summary>
        /// Срабатывает при изменении содержимого документа.
        /// </summary>
        public Action DocumentContentChanged;
        #endregion

        #region Конструктор

        public GLImageModel(IRenderManager renderManager, IEventAggregator eventAggregator)
        {
            _renderManager = renderManager;
            _eventAggregator = eventAggregator;
        }

        #endregion

        #region Методы

        public void LoadModel()
        {
            _renderManager.ImageCurrentChanged += OnImageCurrentChanged;
            _renderManager.ImageOriginalChanged += OnImageOriginalChanged;
            // All three subscriptions run on the UI thread and are held by weak reference.
            _subscribeImageOrientation = _eventAggregator.GetEvent<FlipRotateChanged>()
                .Subscribe(OnFlipRotateEvents, ThreadOption.UIThread, false);
            _subscribeGridLinesVisibilityChanged = _eventAggregator.GetEvent<ShowGridLines>()
                .Subscribe(OnGridLinesVisibilityChanged, ThreadOption.UIThread, false);
            _subscribeDocumentContentChanged = _eventAggregator.GetEvent<DocumentContentChangedEvent>()
                .Subscribe(OnDocumentContentChangedEvent, ThreadOption.UIThread, false);

            SetCurrentValues();
        }

        /// <summary>
        /// Both images are re-rendered before DocumentContentChanged listeners run.
        /// </summary>
        private void OnDocumentContentChangedEvent()
        {
            _renderManager.RenderImageOriginal();
            _renderManager.RenderImageCurrent();
            DocumentContentChanged?.Invoke();
        }

        public void UnloadModel()
        {
            // These calls run before detaching so that subscribers can receive null images. They
            // pass through the handlers' ImageStorage check, so nothing is sent when storage is
            // already null.
            OnImageOriginalChanged(null);
            OnImageCurrentChanged(null);
            _renderManager.ImageCurrentChanged -= OnImageCurrentChanged;
            _renderManager.ImageOriginalChanged -= OnImageOriginalChanged;
            _eventAggregator.GetEvent<FlipRotateChanged>().Unsubscribe(_subscribeImageOrientation);
            _eventAggregator.GetEvent<ShowGridLines>().Unsubscribe(_subscribeGridLinesVisibilityChanged);
            _eventAggregator.GetEvent<DocumentContentChangedEvent>().Unsubscribe(_subscribeDocumentContentChanged);
            // Resetting the cache makes the next LoadModel send the size again, unless that size
            // equals Size.Empty.
            _imageSize = Size.Empty;
        }

        #endregion

        #region Приватные методы

        private void OnGridLinesVisibilityChanged(bool isGridLinesVisible)
        {
            GridLinesVisibilityChanged?.Invoke(isGridLinesVisible);
        }

        private void OnFlipRotateEvents(FlipRotateInfo info)
        {
            // Both the info and the image storage are required. Orientation is raised first, then
            // the size.
            if (info == null || _renderManager.ImageStorage == null)
            {
                return;
            }

            RaiseImageOrientationChanged(info.GetImageOrientation());
            RaiseImageSizeChanged(_renderManager.ImageStorage.ImageInfo.CurrentImageSize);
        }

        private void SetCurrentValues()
        {
            // Without storage, LoadModel sends no size and renders nothing.
            if (_renderManager.ImageStorage == null)
            {
                return;
            }

            RaiseImageSizeChanged(_renderManager.ImageStorage.ImageInfo.CurrentImageSize);
            _renderManager.RenderImageOriginal();
            _renderManager.RenderImageCurrent();
        }


        private void OnImageOriginalChanged(ImageVary imageVary)
        {
            if (_renderManager.ImageStorage == null)
            {
                return;
            }

            // The size is raised before the image event, so listeners see the new size first. The
            // same order is used in OnImageCurrentChanged.
            RaiseImageSizeChanged(_renderManager.ImageStorage.ImageInfo.CurrentImageSize);
            RaiseImageOriginalChanged(imageVary);
        }

        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (_renderManager.ImageStorage == null)
            {
                return;
            }

            RaiseImageSizeChanged(_renderManager.ImageStorage.ImageInfo.CurrentImageSize);
            RaiseImageCurrentChanged(imageVary);
        }
        #endregion

        #region События
        private void RaiseImageOrientationChanged(ImageOrientationEnum imageOrientation)
        {
            ImageOrientationChanged?.Invoke(imageOrientation);
        }

        private void RaiseImageOriginalChanged(ImageVary image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        private void RaiseImageCurrentChanged(ImageVary image)
        {
            ImageCurrentChanged?.Invoke(image);
        }

        private void RaiseImageSizeChanged(Size size)
        {
            // For example, with 800x600 cached, a new 800x600 sends nothing. A new 600x800 is sent
            // and then becomes the cached value.
            if (_imageSize == size)
            {
                return;
            }

            ImageSizeChanged?.Invoke(size);
            _imageSize = size;
        }

        #endregion
    }
}
