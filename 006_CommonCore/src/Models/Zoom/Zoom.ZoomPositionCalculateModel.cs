/*
 * Computes pan positions for the image in the grid and keeps them in range. A position is an
 * offset in image pixels from the centred view, and on each axis its limit is half the scaled
 * overflow over the grid, divided by scale. Zoom-to-point and move both build a raw position and
 * pass it through CheckPositionImage for clamping.
 */
namespace Common.Core.Models.Zoom
{
    using System.Drawing;
    using System.Windows;

    using Common.Core.DataModels;
    using Common.Core.Models.Image;
    using Common.Core.Models.State;

    using Point = System.Windows.Point;

    /// <summary>
    /// Model for calculating position for different actions on image
    /// </summary>
    public class ZoomPositionCalculateModel
    {
        /// <summary>
        /// Store image state
        /// </summary>
        private ImageStateInfo _imageStateInfo;
        
        public ZoomPositionCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        /// <summary>
        /// Get new position image for mouse action
        /// </summary>
        public Point ZoomImageToPoint(double scale, System.Drawing.Point pixelPoint, Point pixelPosition)
        {
            // Positions the view so the given image pixel stays under the given screen point, then
            // clamps the result.
            var newPosition = GetImagePositionByPixelPoint(scale, pixelPoint, pixelPosition);
            return CheckPositionImage(newPosition, scale);
        }

        /// <summary>
        /// Get new position image for move action
        /// </summary>
        public Point MoveImage(Vector offset, Point currentPosition, double scale)
        {
            // The drag offset is in screen units; multiplying by DPI scale and dividing by scale
            // turns it into image pixels. For example, a 50-unit drag at DPI scale 1 and scale 2
            // moves the position by 25 pixels.
            var newPosition = new Point(currentPosition.X + (offset.X * _imageStateInfo.DpiScale) / scale, currentPosition.Y + (offset.Y * _imageStateInfo.DpiScale) / scale);
            return CheckPositionImage(newPosition, scale);
        }

        /// <summary>
        /// Get new position image for mouse action
        /// </summary>
        public Point GetImagePositionByPixelPoint(double scale, System.Drawing.Point pixelPoint, Point pixelPosition)
        {
            var xOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                // Solves the pixel formula in PartImageCalculateModel.GetImagePointInPixel for the
                // position. The result is half the overflow plus the screen point in image pixels,
                // minus the wanted pixel. An axis without overflow gets 0.
                xOffset = (((_imageStateInfo.ImagePixelSize.Width * scale) - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2d * scale)) + ((pixelPosition.X * _imageStateInfo.DpiScale) / scale) - pixelPoint.X;
            }
            var yOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yOffset = (((_imageStateInfo.ImagePixelSize.Height * scale) - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2d * scale)) + ((pixelPosition.Y * _imageStateInfo.DpiScale) / scale) - pixelPoint.Y;
            }

            return new Point(xOffset, yOffset);
        }

        public bool IsCanMoveImage(double scale)
        {
            // The casts truncate, so an overflow of less than one whole pixel does not make the
            // image movable.
            return (int)(_imageStateInfo.ImagePixelSize.Width * scale) > _imageStateInfo.ImagesGridSizeWithDpiScale.Width ||
                    (int)(_imageStateInfo.ImagePixelSize.Height * scale) > _imageStateInfo.ImagesGridSizeWithDpiScale.Height;
        }

        /// <summary>
        /// Validate position by size offset image
        /// </summary>
        public Point CheckPositionImage(Point position, double scale)
        {
            var xOffset = position.X;
            var yOffset = position.Y;

            // Half the overflow in image pixels; it is negative when the image fits, but that case
            // is reset to 0 below. Example: width 4000 at scale 0.5 in a grid of 1000 gives 1000,
            // so X is limited to the range −1000 to 1000.
            var xMaxOffset = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2 * scale);
            var yMaxOffset = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2 * scale);

            // The comparison is strict, so an exact fit goes through clamping with a limit of 0
            // and also ends at 0.
            if (_imageStateInfo.ImagePixelSize.Width * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xOffset = 0;
            }
            else
            {
                if (xOffset > xMaxOffset)
                {
                    xOffset = xMaxOffset;
                }

                if (xOffset < -xMaxOffset)
                {
                    xOffset = -xMaxOffset;
                }
            }

            if (_imageStateInfo.ImagePixelSize.Height * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yOffset = 0;
            }
            else
            {
                if (yOffset > yMaxOffset)
                {
                    yOffset = yMaxOffset;
                }

                if (yOffset < -yMaxOffset)
                {
                    yOffset = -yMaxOffset;
                }
            }

            return new Point(xOffset, yOffset);
        }
    }
}
