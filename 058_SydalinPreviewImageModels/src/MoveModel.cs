/*
 * Turns WPF mouse, touch-manipulation and mouse-wheel input into pan and zoom calls on the image
 * state held by the render manager. For a mouse pan, StartMove records the pointer position and,
 * only in Zoom mode and when the image state allows it, captures the mouse and sets the moving
 * flag. Move then sends the delta since the last position, and StopMove clears the flag and
 * releases capture. Touch gestures go through HandleManipulation, which picks zoom or pan from the
 * averaged gesture scale. The moving flag is the state shared by these calls, so Move has no
 * effect until a StartMove has set it.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sydalin.PreviewImage.Models
{
    /// <summary>
    ///     Move image
    /// </summary>
    public class MoveModel
    {
        private readonly IRenderManager _renderManager;

        /// <summary>
        /// Pointer position relative to the source control; Move sends the delta from it and then
        /// replaces it, so each call moves the image only by the motion since the previous event.
        /// </summary>
        private Point _mousePosition;

        /// <summary>
        /// Set by either StartMove overload and cleared by StopMove; Move returns early while it is
        /// false.
        /// </summary>
        private bool _isImageMoving;

        public MoveModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }


        public void LoadControlSettings(IControlSettings controlSettings)
        {
            // StartZoomMode is nullable, and when it has no value the current zoom mode is left
            // unchanged.
            if (controlSettings.StartZoomMode != null)
            {
                ZoomModeChange(controlSettings.StartZoomMode.Value);
            }
        }

        public void ResetControlSettings()
        {
        }

        #region IControlSettingsExtensions

        #region IMoveBehavior

        public void StartMove(ZoomModeEnum zoomMode, ManipulationStartedEventArgs args)
        {
            _isImageMoving = true;
        }

        public void StartMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            Control sourceControl = (args.Source as Control);
            // Stored before any mode check, so a drag that starts later measures from this click
            // point.
            _mousePosition = args.GetPosition(sourceControl);

            // The method does not return after navigating, so in Zoom mode the same double click
            // can still start a move.
            if (args.ClickCount == 2) // Double Click to switch to adjustment view
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Adjust);
            }

            if (zoomMode != ZoomModeEnum.Zoom)
            {
                return;
            }

            if (!IsCanMoveImage())
            {
                return;
            }

            // The flag is set only when capture succeeds, which keeps move events arriving even
            // after the pointer leaves the control.
            if ((sourceControl != null) && sourceControl.CaptureMouse())
            {
                _isImageMoving = true;
            }
        }

        public void StopMove()
        {
            _isImageMoving = false;
        }

        public void StopMove(ZoomModeEnum zoomMode, MouseButtonEventArgs args)
        {
            if (zoomMode != ZoomModeEnum.Zoom)
            {
                return;
            }

            var sourceControl = args.Source as Control;

            if (sourceControl != null)
            {
                // The flag is cleared only when the source is a Control; any other source leaves a
                // pan in progress.
                _isImageMoving = false;
                if (sourceControl.IsMouseCaptured)
                {
                    sourceControl.ReleaseMouseCapture();
                }
            }
        }

        public void Move(Point currentImagePosition, MouseEventArgs args)
        {
            if (!_isImageMoving)
            {
                return;
            }

            if (args.Source is not Control sourceControl)
            {
                return;
            }

            var position = args.GetPosition(sourceControl);

            // Example: a previous position of (10,10) and a current one of (15,12) give a move
            // vector of (5,2).
            MoveImage(position - _mousePosition, currentImagePosition);

            _mousePosition = position;
        }

        #endregion IMoveBehavior

        #region IZoomBehavior

        public void HandleManipulation(Point position, ManipulationDeltaEventArgs args, bool isPaintingMode = false) {
            if (args.Source is not Control) {
                return;
            }

            // The mean of the X and Y scale factors, so for example 1.1 and 1.0 give 1.05.
            var newScale = (args.DeltaManipulation.Scale.X + args.DeltaManipulation.Scale.Y) / 2.0;

            // In painting mode a scale change under 7% counts as a pan, so 1.05 pans instead of
            // zooming and small pinch jitter does not zoom while painting.
            if (Math.Abs(newScale - 1) < 0.07 & isPaintingMode) {
                if (args.DeltaManipulation.Translation != default)
                    MoveImage(args.DeltaManipulation.Translation, position);
                return;
            }

            // Any change beyond 0.5% zooms around the gesture origin, so 1.003 falls through to
            // the pan check below.
            if (Math.Abs(newScale - 1) > 0.005) {
                ZoomScaleToPointChange(newScale, args.ManipulationOrigin);
                return;
            }

            // Pans only with a single manipulator, so a two-finger gesture without scaling does
            // not move the image.
            if (args.DeltaManipulation.Translation != default && args.Manipulators.Count() == 1) {
                MoveImage(args.DeltaManipulation.Translation, position);
            }
        }

        private void ZoomScaleToPointChange(double scale, Point manipulationOrigin)
        {
            _renderManager.ImageState.ZoomScaleToPointChange(scale, manipulationOrigin);
        }

        /// <summary>
        /// This overload takes the raw integer wheel delta from ZoomToPoint.
        /// </summary>
        private void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            _renderManager.ImageState.ZoomScaleToPointChange(scaleDelta, newPosition);
        }

        #endregion IZoomBehavior

        #region IMouseWheelZoomBehavior

        public void ZoomToPoint(MouseWheelEventArgs args)
        {
            var sourceControl = args.Source as Control;
            if (sourceControl != null)
            {
                var position = args.GetPosition(sourceControl);
                ZoomScaleToPointChange(args.Delta, position);
            }
        }

        #endregion IMouseWheelZoomBehavior

        #endregion IControlSettingsExtensions

        private void RaiseZoomModeChangeEvent(ZoomModeEnum zoomMode, Point newPosition)
        {
            // Toggles the mode: Off zooms in at the given point, Zoom switches back to Off, and
            // other values do nothing.
            switch (zoomMode) {
                case ZoomModeEnum.Off:
                    ZoomToPointWithZoomModeChange(ZoomModeEnum.Zoom, newPosition);
                    break;
                case ZoomModeEnum.Zoom:
                    ZoomModeChange(ZoomModeEnum.Off);
                    break;
            }
        }

        private void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newZoomPosition)
        {
            _renderManager.ImageState.ZoomToPointWithZoomModeChange(zoomMode, newZoomPosition);
        }

        private void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            _renderManager.ImageState.ZoomModeChange(zoomMode);
        }

        private void MoveImage(Vector vector, Point currentImagePosition)
        {
            _renderManager.ImageState.MoveImage(vector, currentImagePosition);
        }

        private bool IsCanMoveImage()
        {
            return _renderManager.ImageState.IsCanMoveImage();
        }
    }
}
