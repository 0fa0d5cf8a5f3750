/*
 * Corner resize thumb that keeps the item's aspect ratio: the vertical shrink is derived from the
 * horizontal one instead of the vertical drag. It changes the size only when neither alignment is
 * Stretch.
 */
using System;
using System.Windows;
using Common.Infrastructure.Extensions;

namespace Common.Transform.Controls.Thumbs
{
    internal class CornerResizeThumb : ResizeThumb
    {
        protected override void SetControlSize(VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment,
            double deltaVertical, double deltaHorizontal)
        {
            // Edge thumbs, which have a Stretch alignment, get no size change from this override.
            if (horizontalAlignment != HorizontalAlignment.Stretch && verticalAlignment != VerticalAlignment.Stretch)
            {
                _designerItem.Width -= deltaHorizontal;
                _designerItem.Height -= deltaVertical;
            }
        }

        protected override double GetDeltaVertical(double verticalChange, double horizontalChange, double height)
        {
            // The vertical drag is ignored. Example: an item 200 wide and 100 high gives ratio
            // 0.5, so a horizontalChange of 10 yields 5, capped at the room above MinHeight.
            var ratio = GetRatio();
            return Math.Min(horizontalChange * ratio, height);
        }

        private double GetRatio()
        {
            var width = _designerItem.ActualWidth;
            var height = _designerItem.ActualHeight;
            // A zero-sized item falls back to ratio 1, avoiding a division by zero.
            return width.IsCloseTo(0) || height.IsCloseTo(0) ? 1 : height / width;
        }
    }
}
