/*
 * Resizes the ContentControl held in the DataContext from an edge or corner thumb whose
 * HorizontalAlignment and VerticalAlignment name the dragged side. DragStarted captures the item,
 * its RenderTransformOrigin and its rotation in radians. Each DragDelta turns the mouse change
 * into a shrink amount per axis, corrected for mirroring. Resize then changes Width and Height and
 * shifts Canvas.Left and Top by offsets computed from the angle and the origin. A drag past the
 * minimum size flips the item's ScaleTransform instead of resizing it, and derived thumbs override
 * SetControlSize and GetDeltaVertical.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.Transform.Extensions;
using System.Windows.Media;
using Common.Infrastructure.Extensions;

namespace Common.Transform.Controls.Thumbs
{
    public class ResizeThumb : BaseThumb
    {
        private double _angle;
        private Point _transformOrigin;
        /// <summary>
        /// Set only in DragStarted, so it stays null when the DataContext is not a ContentControl;
        /// it is protected so derived thumbs can resize it.
        /// </summary>
        protected ContentControl _designerItem;

        public ResizeThumb()
        {
            DragStarted += ResizeThumb_DragStarted;
            DragDelta += ResizeThumb_DragDelta;
        }
        
        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _designerItem = DataContext as ContentControl;
            if (_designerItem != null)
            {
                // The origin and angle are read once per drag, so a rotation changed during the
                // drag is only picked up on the next drag.
                _transformOrigin = _designerItem.RenderTransformOrigin;
                _angle = GetCurrentAngle();
            }
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_designerItem != null)
            {
                var scaleTransform = _designerItem.GetTransform<ScaleTransform>();
                var scaleX = scaleTransform.ScaleX;
                var scaleY = scaleTransform.ScaleY;
                // When the item is mirrored on an axis (scale close to -1), the inverted alignment
                // is used in place of the thumb's own.
                var horizontalAlignment = scaleX.IsCloseTo(-1) ? HorizontalAlignment.Invert() : HorizontalAlignment;
                var verticalAlignment = scaleY.IsCloseTo(-1) ? VerticalAlignment.Invert() : VerticalAlignment;
                // The multipliers make a positive change mean shrinking. Example: dragging a Right
                // handle 10 px right with ScaleX 1 gives horizontalChange -10, so Width grows by
                // 10.
                var verticalMultiplier = verticalAlignment == VerticalAlignment.Bottom ? -1 : 1;
                var horizontalMultiplier = horizontalAlignment == HorizontalAlignment.Right ? -1 : 1;
                var verticalChange = e.VerticalChange * scaleY * verticalMultiplier;
                var horizontalChange = e.HorizontalChange * scaleX * horizontalMultiplier;
                Resize(verticalAlignment, horizontalAlignment, verticalChange, horizontalChange);
            }

            // Set even when there is no item, so the DragDelta stops bubbling here.
            e.Handled = true;
        }

        private void Resize(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment, double verticalChange,
            double horizontalChange)
        {
            // These are the room left above MinHeight and MinWidth, and the shrink deltas are
            // capped by them.
            var height = _designerItem.ActualHeight - _designerItem.MinHeight;
            var width =  _designerItem.ActualWidth - _designerItem.MinWidth;
            var deltaHorizontal = Math.Min(horizontalChange, width);
            var deltaVertical = GetDeltaVertical(verticalChange, horizontalChange, height);
            // A shrink larger than the current Height or Width drops this step.
            if (_designerItem.Height < deltaVertical || _designerItem.Width < deltaHorizontal)
            {
                return;
            }

            // A drag past the remaining room flips that axis and skips resizing for this step; Y
            // is checked first, so a corner drag past both limits flips only Y this time.
            if (height < verticalChange)
            {
                FlipY();
                return;
            }
            
            if (width < horizontalChange)
            {
                FlipX();
                return;
            }
            
            // Despite the names, GetDragHorizontal takes the vertical side and GetDragVertical the
            // horizontal one; Stretch or Center gives (0,0).
            var deltaVerticalPoint = GetDragHorizontal(verticalAlignment, deltaVertical);
            var deltaHorizontalPoint = GetDragVertical(horizontalAlignment, deltaHorizontal);
            // The size is set before the moves, so both events report the new size; every applied
            // step raises PositionChanged twice, even for a (0,0) offset.
            SetControlSize(verticalAlignment, horizontalAlignment, deltaVertical, deltaHorizontal);
            Resize(deltaVerticalPoint);
            Resize(deltaHorizontalPoint);
        }
        
        protected virtual void SetControlSize(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment,
            double deltaVertical, double deltaHorizontal)
        {
            // Only edge thumbs change the size here: Top or Bottom sets Height when horizontal is
            // Stretch, and Left or Right sets Width when vertical is Stretch.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top when horizontalAlignment == HorizontalAlignment.Stretch:
                case VerticalAlignment.Bottom when horizontalAlignment == HorizontalAlignment.Stretch:
                    _designerItem.Height -= deltaVertical;
                    break;
            }

            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (verticalAlignment == VerticalAlignment.Stretch)
                    {
                        _designerItem.Width -= deltaHorizontal;
                    }
                    break;
                case HorizontalAlignment.Right when verticalAlignment == VerticalAlignment.Stretch:
                    _designerItem.Width -= deltaHorizontal;
                    break;
            }
        }
        
        /// <summary>
        /// horizontalChange is unused here, but it lets an override tie the two axes together.
        /// </summary>
        protected virtual double GetDeltaVertical(double verticalChange, double horizontalChange, double height)
            => Math.Min(verticalChange, height);

        private Point GetDragVertical(HorizontalAlignment horizontalAlignment, double deltaHorizontal)
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    return GetDragDeltaLeft(deltaHorizontal);
                case HorizontalAlignment.Right:
                    return GetDragDeltaRight(deltaHorizontal);
                default:
                    return new Point(0, 0);
            }
        }

        private Point GetDragHorizontal(VerticalAlignment verticalAlignment, double deltaVertical)
        {
            switch (verticalAlignment)
            {
                case VerticalAlignment.Top:
                    return GetDragDeltaTop(deltaVertical);
                case VerticalAlignment.Bottom:
                    return GetDragDeltaBottom(deltaVertical);
                default:
                    return new Point(0, 0);
            }
        }

        private void Resize(Point dragDelta)
        {
            // The canvas offset is added to the item's current position.
            var left = Canvas.GetLeft(_designerItem) + dragDelta.X;
            var top = Canvas.GetTop(_designerItem) + dragDelta.Y;
            Canvas.SetLeft(_designerItem, left);
            Canvas.SetTop(_designerItem, top);
            RaisePositionChanged(dragDelta);
        }

        private Point GetDragDeltaRight(double deltaHorizontal)
        {
            // At angle 0 this is (0,0), so a Right resize leaves Left in place. Example: origin
            // 0.5, 90° and delta 10 give (5, -5).
            var deltaY = -_transformOrigin.X * deltaHorizontal * Math.Sin(_angle);
            var deltaX = deltaHorizontal * _transformOrigin.X * (1 - Math.Cos(_angle));
            return new Point(deltaX, deltaY);
        }

        private Point GetDragDeltaLeft(double deltaHorizontal)
        {
            // At angle 0 this is (delta, 0): shrinking from the left moves Left right by the same
            // amount.
            var distanceX = deltaHorizontal * Math.Cos(_angle) + _transformOrigin.X * deltaHorizontal * (1 - Math.Cos(_angle));
            var distanceY = deltaHorizontal * Math.Sin(_angle) - _transformOrigin.X * deltaHorizontal * Math.Sin(_angle);
            return new Point(distanceX, distanceY);
        }
        
        private Point GetDragDeltaTop(double deltaVertical)
        {
            // At angle 0 this is (0, delta): shrinking from the top moves Top down by the same
            // amount.
            var distanceX = deltaVertical * Math.Sin(-_angle) - _transformOrigin.Y * deltaVertical * Math.Sin(-_angle);
            var distanceY = deltaVertical * Math.Cos(-_angle) + _transformOrigin.Y * deltaVertical * (1 - Math.Cos(-_angle));
            return new Point(distanceX, distanceY);
        }

        private Point GetDragDeltaBottom(double deltaVertical)
        {
            // At angle 0 this is (0,0), so a Bottom resize leaves Top in place.
            var distanceX = -deltaVertical * _transformOrigin.Y * Math.Sin(-_angle);
            var distanceY = _transformOrigin.Y * deltaVertical * (1 - Math.Cos(-_angle));
            return new Point(distanceX, distanceY);
        }

        private void FlipY()
        {
            var scaleTransform = _designerItem.GetTransform<ScaleTransform>();
            // Negating the scale mirrors the item, and the next DragDelta sees -1 and inverts the
            // alignment.
            scaleTransform.ScaleY *= -1;
        }
        
        private void FlipX()
        {
            var scaleTransform = _designerItem.GetTransform<ScaleTransform>();
            scaleTransform.ScaleX *= -1;
        }

        private double GetCurrentAngle()
        {
            var rotationTransform = _designerItem.GetTransform<RotateTransform>();
            // The angle is converted from degrees to radians for Math.Sin and Math.Cos; for
            // example, 90 becomes π/2.
            return rotationTransform.Angle * Math.PI / 180;
        }

        private void RaisePositionChanged(Point dragDelta)
        {
            // Width and Height are reported, not the ActualWidth and ActualHeight values.
            var newSize = new Size(_designerItem.Width, _designerItem.Height);
            RaisePositionChanged(dragDelta, newSize);
        }
    }
}
