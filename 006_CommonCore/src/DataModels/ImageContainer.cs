/*
 * Pairs a WPF bitmap with the color context its pixels are in.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels
{
    public sealed class ImageContainer
    {
        public BitmapSource Image { get; private set; }

        public ColorContext ColorContext { get; private set; }

        public ImageContainer(BitmapSource image, ColorContext colorContext)
        {
            Image = image;
            ColorContext = colorContext;
        }

        /// <summary>
        /// Converts from the stored context to the given one through a ColorConvertedBitmap over a
        /// WriteableBitmap of the image, freezes the result when possible so other threads can use
        /// it, then overwrites both properties and returns this instance, not a copy.
        /// </summary>
        public ImageContainer ConvertColorContext(ColorContext colorContext)
        {
            ColorConvertedBitmap colorBitmap = new ColorConvertedBitmap();

            WriteableBitmap writeableBitmap = new WriteableBitmap(Image);
            colorBitmap.BeginInit();
            colorBitmap.SourceColorContext = ColorContext;
            colorBitmap.Source = writeableBitmap;
            colorBitmap.DestinationColorContext = colorContext;
            colorBitmap.EndInit();
            if (colorBitmap.CanFreeze)
            {
                colorBitmap.Freeze();
            }

            Image = colorBitmap;
            ColorContext = colorContext;

            return this;
        }
    }
}
