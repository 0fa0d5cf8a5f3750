using System.Windows;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Snapshot of how the image is shown: its pixel size, the view grid size and DPI scale, the
    /// zoom scale, position and mode, and its flip and rotation.
    /// </summary>
    public class ImageStateInfo
    {
        public ImageStateInfo(System.Drawing.Size imagePixelSize, Size imagesGridSize, double dpiScale, double scale, Point position,
            ZoomModeEnum zoomMode, FlipRotateInfo flipRotateInfo)
        {
            ImagePixelSize = imagePixelSize;
            ImagesGridSize = imagesGridSize;
            DpiScale = dpiScale;
            Scale = scale;
            Position = position;
            ZoomMode = zoomMode;
            FlipRotateInfo = flipRotateInfo;
        }

        public System.Drawing.Size ImagePixelSize { get; }
        public Size ImagesGridSize { get; }
        public double DpiScale { get; }

        /// <summary>
        /// The grid size in device pixels.
        /// </summary>
        public Size ImagesGridSizeWithDpiScale => new Size(ImagesGridSize.Width * DpiScale, ImagesGridSize.Height * DpiScale);

        public double Scale { get; }
        public Point Position { get; }
        public ZoomModeEnum ZoomMode { get; }
        public FlipRotateInfo FlipRotateInfo { get; }
    }
}
