using System;
using System.Drawing;
using Common.Infrastructure.Interfaces.Image;
using Common.Native.Models;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Sizes an image is worked on at: scaled down, keeping its proportions, to the monitor, a
    /// grid or given bounds; the low size is further reduced by the low image coefficient.
    /// </summary>
    public class ImageSizeCalculator : IImageSizeCalculator
    {
        private readonly IImageSizeCoefficientCalculator _coefficientCalculator;

        public ImageSizeCalculator(IImageSizeCoefficientCalculator coefficientCalculator)
        {
            _coefficientCalculator = coefficientCalculator;
        }

        /// <summary>
        /// Bounded by the largest monitor.
        /// </summary>
        public Size GetMaxPossibleImageSize(Size imageSize)
        {
            Size maxSize = MonitorInfo.MaxSize;
            return GetMaxImageSize(imageSize, maxSize.Width, maxSize.Height);
        }

        public Size GetMaxPossibleImageSize(Size imageSize, int gridWidth, int gridHeight)
        {
            return GetMaxImageSize(imageSize, gridWidth, gridHeight);
        }

        /// <summary>
        /// Bounded by the resolution of the current monitor.
        /// </summary>
        public Size GetFitToScreenImageSize(Size imageSize)
        {
            Size screenSize = MonitorInfo.CurrentResolution;
            return GetMaxImageSize(imageSize, screenSize.Width, screenSize.Height);
        }

        public Size GetLowImageSize(Size imageSize, int gridWidth, int gridHeight)
        {
            var coefficient = _coefficientCalculator.LowImageCoefficient;
            return GetMaxImageSize(imageSize, (int)(gridWidth * coefficient), (int)(gridHeight * coefficient));
        }

        /// <summary>
        /// An image that already fits is returned as it is; it is never enlarged.
        /// </summary>
        public Size GetMaxImageSize(Size imageSize, int maxImageWidth, int maxImageHeight)
        {
            if (imageSize.Width <= maxImageWidth && imageSize.Height <= maxImageHeight)
            {
                return imageSize;
            }

            var scale = Math.Min((double)maxImageWidth / imageSize.Width, (double)maxImageHeight / imageSize.Height);
            return new Size(Math.Max(1, (int)Math.Round(imageSize.Width * scale)),
                Math.Max(1, (int)Math.Round(imageSize.Height * scale)));
        }
    }
}
