/*
 * Converts between screen positions in the image grid and pixel positions in the image for a given
 * zoom scale and pan position. Every method reads the same ImageStateInfo: the image's pixel size,
 * the grid size with DPI scale applied, and the DPI scale. When the scaled image is wider or
 * taller than the grid, that axis's view starts at half the overflow, converted to image pixels
 * and shifted by the pan position. Otherwise the offset on that axis is zero.
 */
namespace Common.Core.Models.Zoom
{
    using System;
    using System.Drawing;
    using System.Windows;

    using Common.Core.DataModels;
    using Common.Core.Models.Image;
    using Common.Core.Models.State;

    using Point = System.Windows.Point;
    using Size = System.Windows.Size;

    /// <summary>
    /// Model for calculating image part which should be shown
    /// </summary>
    public class PartImageCalculateModel
    {
        /// <summary>
        /// Store image state
        /// </summary>
        private ImageStateInfo _imageStateInfo;

        public PartImageCalculateModel(ImageStateInfo imageStateInfo)
        {
            _imageStateInfo = imageStateInfo;
        }

        /// <summary>
        /// The method returns the part of the image to be shown
        /// </summary>
        public Rectangle GetVisibleImageRect(double scale, Point currentPosition)
        {
            // With zero scale, or before the grid is larger than one unit on both axes, the whole
            // image is returned and no division by scale happens.
            if (!IsImageStateInfoInit(scale))
            {
                return new Rectangle(0, 0, _imageStateInfo.ImagePixelSize.Width, _imageStateInfo.ImagePixelSize.Height);
            }

            var xOffset = 0;
            var width = _imageStateInfo.ImagePixelSize.Width;

            // The sizes are compared after rounding to whole pixels, so an overflow of under half
            // a pixel does not count as zoomed in.
            if ((int)Math.Round(_imageStateInfo.ImagePixelSize.Width * scale) >
                (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Width))
            {
                // Example: image width 4000 at scale 0.5 displays as 2000; with a grid width of
                // 1000 the overflow is 1000, and 1000 / (2 × 0.5) gives 1000 image pixels. With
                // pan X of 0, xOffset is 1000 and width is 1000 / 0.5 = 2000, so pixels 1000 to
                // 3000 are centred in view. A positive pan X moves the rectangle left.
                xOffset = (int)Math.Round(((_imageStateInfo.ImagePixelSize.Width * scale) - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2d * scale) - currentPosition.X);
                width = (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Width / scale);
            }

            var yOffset = 0;
            var height = _imageStateInfo.ImagePixelSize.Height;

            if ((int)Math.Round(_imageStateInfo.ImagePixelSize.Height * scale) >
                (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Height))
            {
                yOffset = (int)Math.Round(((_imageStateInfo.ImagePixelSize.Height * scale) - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2d * scale) - currentPosition.Y);
                height = (int)Math.Round(_imageStateInfo.ImagesGridSizeWithDpiScale.Height / scale);
            }

            return new Rectangle(xOffset, yOffset, width, height);
        }

        /// <summary>
        /// It is method for getting image point from mouse position
        /// !!! A point can be outside the image
        /// </summary>
        public System.Drawing.Point GetImagePointInPixel(double scale, Point currentPosition, Point mousePosition)
        {
            // Uses the same offset as GetVisibleImageRect but kept in double, with an unrounded
            // comparison. The mouse position is multiplied by DPI scale to get grid units, then
            // divided by scale to get image pixels. With offset 1000, scale 0.5, DPI scale 1 and
            // mouse X 100, x is 1000 + 200 = 1200.
            var xOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xOffset = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2d * scale) - currentPosition.X;
            }
            var yOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yOffset = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2d * scale) - currentPosition.Y;
            }
            var x = (int)Math.Round(xOffset + (mousePosition.X * _imageStateInfo.DpiScale) / scale);
            var y = (int)Math.Round(yOffset + (mousePosition.Y * _imageStateInfo.DpiScale) / scale);
            return new System.Drawing.Point(x, y);
        }

        /// <summary>
        /// Reverses GetImagePoint. A point given as a fraction of image size is multiplied out to
        /// image pixels, the offset is subtracted, and the result is turned back into screen units
        /// by dividing by DPI scale and multiplying by scale. For example, 0.3 × 4000 = 1200, minus
        /// 1000 gives 200, and 200 × 0.5 = 100.
        /// </summary>
        public Point GetPixelPointFromImagePoint(double scale, Point currentPosition, Point imagePoint)
        {
            var xOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xOffset = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2d * scale) - currentPosition.X;
            }
            var yOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yOffset = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2d * scale) - currentPosition.Y;
            }
            var x = ((imagePoint.X * _imageStateInfo.ImagePixelSize.Width - xOffset)) / _imageStateInfo.DpiScale * scale;
            var y = ((imagePoint.Y * _imageStateInfo.ImagePixelSize.Height - yOffset)) / _imageStateInfo.DpiScale * scale;
            return new Point(x, y);
        }

        /// <summary>
        /// It is method for getting image point from mouse position
        /// !!! A point can be outside the image
        /// </summary>
        public Point GetImagePoint(double scale, Point currentPosition, Point mousePosition)
        {
            var xOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Width * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                xOffset = (_imageStateInfo.ImagePixelSize.Width * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Width) / (2d * scale) - currentPosition.X;
            }
            var yOffset = 0d;
            if (_imageStateInfo.ImagePixelSize.Height * scale > _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                yOffset = (_imageStateInfo.ImagePixelSize.Height * scale - _imageStateInfo.ImagesGridSizeWithDpiScale.Height) / (2d * scale) - currentPosition.Y;
            }

            xOffset += (mousePosition.X * _imageStateInfo.DpiScale) / scale;
            yOffset += (mousePosition.Y * _imageStateInfo.DpiScale) / scale;

            // Dividing by the pixel size gives a fraction of the image, from 0 to 1 inside it and
            // outside that range past its edges; a zero pixel size yields infinity or NaN.
            return new Point(xOffset / _imageStateInfo.ImagePixelSize.Width, yOffset / _imageStateInfo.ImagePixelSize.Height);
        }

        /// <summary>
        /// Get image size for image control
        /// </summary>
        public Size GetPartImageSize(double scale)
        {
            // Before the grid has a size on both axes there is nothing to show.
            if (_imageStateInfo.ImagesGridSizeWithDpiScale.Width == 0 || _imageStateInfo.ImagesGridSizeWithDpiScale.Height == 0)
            {
                return Size.Empty;
            }

            var width = _imageStateInfo.ImagesGridSizeWithDpiScale.Width;
            var height = _imageStateInfo.ImagesGridSizeWithDpiScale.Height;

            // On each axis the control is as large as the grid unless the scaled image is smaller,
            // in which case it takes the scaled size. For example, an 800×600 image at scale 1 in
            // a 1000×500 grid gives 800×500.
            if (_imageStateInfo.ImagePixelSize.Width * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Width)
            {
                width = _imageStateInfo.ImagePixelSize.Width * scale;
            }

            if (_imageStateInfo.ImagePixelSize.Height * scale < _imageStateInfo.ImagesGridSizeWithDpiScale.Height)
            {
                height = _imageStateInfo.ImagePixelSize.Height * scale;
            }

            return new Size(width, height);
        }

        /// <summary>
        /// Validate state for image control
        /// </summary>
        private bool IsImageStateInfoInit(double scale)
        {
            // Guards every division by scale and treats a grid of one unit or less as not yet laid
            // out.
            return scale != 0 && _imageStateInfo.ImagesGridSizeWithDpiScale.Width > 1 && _imageStateInfo.ImagesGridSizeWithDpiScale.Height > 1;
        }
    }
}
