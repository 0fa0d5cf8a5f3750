/*
 * Forwards pointer drawing input to the four callbacks supplied by control settings. When the
 * coordinate system is Image, each point is first converted to image coordinates. LoadModel copies
 * the callbacks and the coordinate system from IControlSettings. UnloadModel clears the callbacks,
 * so any later Raise call does nothing. Each Raise method asks the render manager's image state
 * for the conversion only in Image mode. Otherwise it passes the view point unchanged.
 */
using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
    public class BrushModel
    {
        #region Члены

        private readonly IRenderManager _renderManager;

        /// <summary>
        /// These hold whatever LoadModel copied. They are null before loading and after
        /// UnloadModel, and the null-conditional invokes then skip the call.
        /// </summary>
        private Action<Point> StartDraw;
        private Action<Point> Drawing;
        private Action<Point> Moving;
        private Action StopDraw;

        /// <summary>
        /// UnloadModel does not reset this, so it keeps the last loaded value until the next
        /// LoadModel.
        /// </summary>
        private CoordinateSystemEnum CoordinateSystem;

        #endregion

        #region Конструктор

        public BrushModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        #endregion

        #region Публичные методы

        public void LoadModel(IControlSettings controlSettings)
        {
            StartDraw = controlSettings.StartDraw;
            Drawing = controlSettings.Drawing;
            Moving = controlSettings.Moving;
            StopDraw = controlSettings.StopDraw;
            CoordinateSystem = controlSettings.CoordinateSystem;
        }

        public void UnloadModel()
        {
            StartDraw = null;
            Drawing = null;
            Moving = null;
            StopDraw = null;
        }

        public void RaiseStopDraw()
        {
            StopDraw?.Invoke();
        }

        public void RaiseDrawing(Point point)
        {
            // In Image mode the point is mapped through ImageState.GetImagePoint even if no
            // callback is set. The early return keeps the raw point from being sent as well.
            if (CoordinateSystem == CoordinateSystemEnum.Image)
            {
                var imagePoint = _renderManager.ImageState.GetImagePoint(point);
                Drawing?.Invoke(imagePoint);
                return;
            }

            Drawing?.Invoke(point);
        }

        public void RaiseMoving(Point point)
        {
            if (CoordinateSystem == CoordinateSystemEnum.Image)
            {
                var imagePoint = _renderManager.ImageState.GetImagePoint(point);
                Moving?.Invoke(imagePoint);
                return;
            }

            Moving?.Invoke(point);
        }

        public void RaiseStartDraw(Point point)
        {
            if (CoordinateSystem == CoordinateSystemEnum.Image)
            {
                var imagePoint = _renderManager.ImageState.GetImagePoint(point);
                StartDraw?.Invoke(imagePoint);
                return;
            }

            StartDraw?.Invoke(point);
        }

        #endregion
    }
}
