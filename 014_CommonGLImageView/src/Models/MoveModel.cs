/*
 * Forwards zoom, pan and zoom-mode requests from the view to the render manager's ImageState, with
 * no state or logic of its own. ImageState is read from the render manager on every call, so each
 * request goes to whatever image state is current.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
    public class MoveModel
    {
        private readonly IRenderManager _renderManager;
        #region Конструктор

        public MoveModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        #endregion

        #region Методы

        /// <summary>
        /// Изменение масштаба изображения к точке.
        /// </summary>
        public void ZoomScaleToPointChange(double scale, Point newPosition)
        {
            // This overload passes a double scale, and the next overload passes an int scale
            // delta. ImageState decides how each is applied.
            _renderManager.ImageState.ZoomScaleToPointChange(scale, newPosition);
        }

        /// <summary>
        /// Изменение масштаба изображения к точке.
        /// </summary>
        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            _renderManager.ImageState.ZoomScaleToPointChange(scaleDelta, newPosition);
        }

        /// <summary>
        /// Изменение ZoomMode изображения в положении курсора.
        /// </summary>
        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newZoomPosition)
        {
            _renderManager.ImageState.ZoomToPointWithZoomModeChange(zoomMode, newZoomPosition);
        }

        /// <summary>
        /// Перемещение изображения на Offset вектор.
        /// </summary>
        public void MoveImage(Vector offset, Point currentPosition)
        {
            // Both the offset vector and the current cursor position are passed through unchanged.
            _renderManager.ImageState.MoveImage(offset, currentPosition);
        }

        /// <summary>
        /// Изменение ZoomMode.
        /// </summary>
        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            _renderManager.ImageState.ZoomModeChange(zoomMode);
        }

        public bool IsCanMoveImage()
        {
            // The answer comes straight from ImageState and is not cached.
            return _renderManager.ImageState.IsCanMoveImage();
        }

        #endregion
    }
}
