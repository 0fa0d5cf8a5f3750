/*
 * Supplies the view that shows part images with their size, visibility and image data, taken from
 * the render manager. LoadModel subscribes to five render-manager events, then sets the starting
 * state: parts hidden, part size sent, move stopped. Zoomed images are forwarded only when their
 * ProcessedRect matches the currently visible rect and they carry a GL image. A matching original
 * image also makes the parts visible. Image updates, start and stop requests, and real state
 * changes hide the parts and tell the move manager to start or stop moving. Scale, grid size and
 * DPI scale are cached so that repeated state info is ignored.
 */
using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Image;

namespace Common.GLImageView.Models
{
    public class PartImageModel : IPartImageModel
    {
        #region Члены

        private readonly IRenderManager _renderManager;

        /// <summary>
        /// These hold the last values seen in ImageStateInfo. They start at zero and an empty size,
        /// so the first info with different values triggers a size update.
        /// </summary>
        private double _scale;
        private double _dpiScale;
        private Size _imagesGridSize;

        #endregion

        #region Конструктор

        public PartImageModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        #endregion

        #region Свойства

        #endregion

        #region Публичные свойства

        #endregion

        #region Публичные методы

        public void ImageStartChange()
        {
            StartMove();
        }

        public void ImageStopChange()
        {
            StopMove();
        }

        /// <summary>
        /// The size argument is not used; the part size is always queried from ImageState.
        /// </summary>
        public void GridSizeChanged(Size size)
        {
            RaisePartImageSizeChanged();
        }

        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            if (imageStateInfo == null)
            {
                return;
            }

            // Equals on doubles compares exact values, so a scale of 1.0 followed by 1.0000001
            // counts as a change.
            if (imageStateInfo.Scale.Equals(this._scale)
                && imageStateInfo.ImagesGridSize == this._imagesGridSize
                && imageStateInfo.DpiScale.Equals(this._dpiScale))
            {
                return;
            }
            _imagesGridSize = imageStateInfo.ImagesGridSize;
            _scale = imageStateInfo.Scale;
            _dpiScale = imageStateInfo.DpiScale;
            // The part size is recomputed first. StopMove then hides the parts until a matching
            // original image arrives again.
            RaisePartImageSizeChanged();
            StopMove();
        }

        /// <summary>
        /// Public delegates that the view assigns. They are invoked through the null-conditional
        /// Raise methods, so an unassigned delegate is skipped.
        /// </summary>
        public Action<ImageVary> ImageCurrentChanged;

        public Action<ImageVary> ImageOriginalChanged;
        /// <summary>
        /// Событие отоброжающее изменения в размере.
        /// </summary>
        public Action<Size> PartImageSizeChanged;
        /// <summary>
        /// Событие отображающее изменения в видимости.
        /// </summary>
        public Action<bool> PartImagesVisibleChanged;

        public Func<Size> GetSizeView;
        #endregion

        #region Привязанные метода

        public void LoadModel()
        {
            _renderManager.ImageOriginalZoomChanged += OnImageOriginalZoomChanged;
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentZoomChanged;
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _renderManager.ImageUpdated += OnImageUpdated;
            _renderManager.ImageUpdating += OnImageUpdating;

            // Initial values are pushed after subscribing, so the view starts hidden with a
            // current part size.
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            _renderManager.ImageOriginalZoomChanged -= OnImageOriginalZoomChanged;
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentZoomChanged;
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _renderManager.ImageUpdated -= OnImageUpdated;
            _renderManager.ImageUpdating -= OnImageUpdating;
        }
        #endregion

        #region Приватные методы

        /// <summary>
        /// Установка начального состояния частей изображения.
        /// </summary>
        private void SetCurrentValues()
        {
            RaisePartImagesVisibleChanged(false);
            RaisePartImageSizeChanged();
            StopMove();
        }

        /// <summary>
        /// Обработка события: начала обновления изображения.
        /// </summary>
        private void OnImageUpdating()
        {
            StartMove();
        }

        /// <summary>
        /// Обработка события: завершения перемещения изображения.
        /// </summary>
        private void OnImageUpdated()
        {
            StopMove();
        }

        /// <summary>
        /// Обработка события: изменения информации обрабатываемого изображения.
        /// Изменяет состояние контролов отображения обрабатываемого изображения, если это возможно.
        /// Производит отображение обрабатываемого изображения.
        /// </summary>
        private void OnImageCurrentZoomChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }
            // Only images rendered for the rect currently visible are forwarded. An image whose
            // ProcessedRect differs from GetVisibleImageRect, or that has no GL image, is dropped.
            if (_renderManager.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect
                && imageVary.GLImage != null)
            {
                RaiseImageCurrentChanged(imageVary);
            }
        }

        /// <summary>
        /// Обработка события: изменения информации оригинального изображения.
        /// Изменяет состояние контролов отображения оригинального и обрабатываемого изображения, если это возможно.
        /// Производит отображение оригинального изображения.
        /// </summary>
        private void OnImageOriginalZoomChanged(ImageVary imageVary)
        {
            if (imageVary == null)
            {
                return;
            }
            if (_renderManager.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect
                && imageVary.GLImage != null)
            {
                RaiseImageOriginalChanged(imageVary);
                // Only the original image makes the parts visible. A current image alone never
                // does.
                RaisePartImagesVisibleChanged(true);
            }
        }

        #endregion

        #region События

        private void RaiseImageCurrentChanged(ImageVary image)
        {
            ImageCurrentChanged?.Invoke(image);
        }

        private void RaiseImageOriginalChanged(ImageVary image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        private void RaisePartImagesVisibleChanged(bool IsVisible)
        {
            PartImagesVisibleChanged?.Invoke(IsVisible);
        }

        private void RaisePartImageSizeChanged()
        {
            Size size = _renderManager.ImageState.GetPartImageSize();
            PartImageSizeChanged?.Invoke(size);
        }

        private void StartMove()
        {
            // Without a move manager the method does nothing at all, not even hiding the parts.
            if (_renderManager.MoveManager == null)
            {
                return;
            }
            // Parts are hidden on both start and stop. Only OnImageOriginalZoomChanged shows them
            // again.
            RaisePartImagesVisibleChanged(false);
            _renderManager.MoveManager.StartMoveImage();
        }

        private void StopMove()
        {
            if (_renderManager.MoveManager == null)
            {
                return;
            }
            RaisePartImagesVisibleChanged(false);
            _renderManager.MoveManager.StopMoveImage();
        }
        #endregion
    }
}
