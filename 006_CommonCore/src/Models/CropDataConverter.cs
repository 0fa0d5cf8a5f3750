using System.Drawing;

namespace Common.Core.Models
{
    /// <summary>
    /// Converts crop values between the saved document and the editor. The document measures the
    /// angle the other way round and the crop origin from the bottom edge of the image; the editor
    /// from the top edge. The rectangle is mirrored about its centre, so its angle does not change
    /// the location.
    /// </summary>
    public static class CropDataConverter
    {
        public static double AngleConvertFromDocument(double documentAngle)
        {
            return -documentAngle;
        }

        public static double AngleConvertToDocument(double angle)
        {
            return -angle;
        }

        public static Point CropLocationFromDocument(double documentAngle, Point documentLocation, Size imageSize, Size cropSize)
        {
            return new Point(documentLocation.X, imageSize.Height - documentLocation.Y - cropSize.Height);
        }

        public static Point CropLocationToDocument(double angle, Point location, Size imageSize, Size cropSize)
        {
            return new Point(location.X, imageSize.Height - location.Y - cropSize.Height);
        }

        public static Point GetCenterCrop(Size cropSize, Point cropLocation)
        {
            return new Point(cropLocation.X + cropSize.Width / 2, cropLocation.Y + cropSize.Height / 2);
        }
    }
}
