// Stand-in for the Cropping control library (a small working replacement, written for this project from the crop view model's calls): the crop frame in the image's pixels, without WPF.
using System;
using System.Drawing;
using Cropping.Enums;

namespace Cropping
{
    /// <summary>
    /// The crop frame in the pixels of the image as it is shown: its size, centre, top-left corner
    /// and angle, and the ratio it keeps. Changed is raised after every change.
    /// </summary>
    public class CropFrame
    {
        // Width over height; null while the ratio is free.
        private double? _ratio;

        public Size ImageSize { get; private set; }

        public Size Size { get; private set; }

        public Point Center { get; private set; }

        public Point Location => new Point(Center.X - Size.Width / 2, Center.Y - Size.Height / 2);

        public double Angle { get; private set; }

        public CropRatioEnum Ratio { get; private set; } = CropRatioEnum.Free;

        public event Action Changed;

        /// <summary>
        /// A new image: the frame is the whole of it, unturned.
        /// </summary>
        public void SetImageSize(Size imageSize)
        {
            ImageSize = imageSize;
            Set(imageSize, new Point(imageSize.Width / 2, imageSize.Height / 2), 0);
        }

        public void ResetImageData()
        {
            SetImageSize(ImageSize);
        }

        public void SetImageData(Size imageSize, Size cropSize, double cropAngle, Point cropCenter)
        {
            ImageSize = imageSize;
            Set(cropSize, cropCenter, cropAngle);
        }

        /// <summary>
        /// The largest frame of the ratio in the image, centred. Free keeps the frame as it is;
        /// Custom takes the custom width and height (NaN or none: free).
        /// </summary>
        public void SetCropRatio(CropRatioEnum cropRatio, double customWidth, double customHeight)
        {
            Ratio = cropRatio;
            _ratio = GetRatio(cropRatio, customWidth, customHeight);
            if (_ratio == null)
            {
                Changed?.Invoke();
                return;
            }

            var ratio = _ratio.Value;
            var size = ImageSize.Width >= ImageSize.Height * ratio
                ? new Size(Round(ImageSize.Height * ratio), ImageSize.Height)
                : new Size(ImageSize.Width, Round(ImageSize.Width / ratio));
            Set(size, new Point(ImageSize.Width / 2, ImageSize.Height / 2), Angle);
        }

        /// <summary>
        /// A kept ratio sets the other side with it.
        /// </summary>
        public void SetCropPixelWidth(int width)
        {
            SetSize(width, _ratio == null ? Size.Height : width / _ratio.Value);
        }

        public void SetCropPixelHeight(int height)
        {
            SetSize(_ratio == null ? Size.Width : height * _ratio.Value, height);
        }

        public void SetImageAngle(double angle)
        {
            Set(Size, Center, angle);
        }

        /// <summary>
        /// Moves the frame by the given pixels, as far as the image lets it.
        /// </summary>
        public void Move(int dx, int dy)
        {
            Set(Size, new Point(Center.X + dx, Center.Y + dy), Angle);
        }

        /// <summary>
        /// The size shrinks (both sides alike) to fit the image, and the centre moves to keep the
        /// frame inside it.
        /// </summary>
        private void SetSize(double width, double height)
        {
            var scale = Math.Min(1, Math.Min(ImageSize.Width / width, ImageSize.Height / height));
            Set(new Size(Math.Max(1, Round(width * scale)), Math.Max(1, Round(height * scale))), Center, Angle);
        }

        private void Set(Size size, Point center, double angle)
        {
            Size = size;
            Center = new Point(Fit(center.X, size.Width, ImageSize.Width), Fit(center.Y, size.Height, ImageSize.Height));
            Angle = angle;
            Changed?.Invoke();
        }

        /// <summary>
        /// A centre coordinate that keeps a side of the given length within the image's side.
        /// </summary>
        private static int Fit(int center, int length, int imageLength)
        {
            return length > imageLength ? center : Math.Clamp(center, length / 2, imageLength - length + length / 2);
        }

        /// <summary>
        /// RatioLanscape_2_3 is 3 wide to 2 high, RatioPortrait_2_3 is 2 wide to 3 high.
        /// </summary>
        private static double? GetRatio(CropRatioEnum cropRatio, double customWidth, double customHeight)
        {
            switch (cropRatio)
            {
                case CropRatioEnum.Free:
                    return null;
                case CropRatioEnum.Square:
                    return 1;
                case CropRatioEnum.Custom:
                    return customWidth > 0 && customHeight > 0 ? customWidth / customHeight : null;
            }

            var parts = cropRatio.ToString().Split('_');
            double shorter = int.Parse(parts[1]), longer = int.Parse(parts[2]);
            return cropRatio.ToString().StartsWith("RatioLanscape") ? longer / shorter : shorter / longer;
        }

        private static int Round(double value)
        {
            return (int)Math.Round(value);
        }
    }
}
