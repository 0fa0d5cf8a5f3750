/*
 * Produces WPF image sources: a copy of a bitmap scaled to a requested height, and an image built
 * from a file name string. Both methods catch any exception, log it through Log.Warning and return
 * null instead of throwing.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Common
{
    public static class PrepareImageHelper
    {
        public static BitmapSource ConvertToSmallImage(BitmapSource source, int height)
        {
            var result = new TransformedBitmap();
            try
            {
                // Example: a 400×200 source at 96 DPI with height 100 gives k = 0.5 and width =
                // 200. Both scale factors are then 0.5.
                var k = height / source.Height;
                var width = (int)(source.Width * k);
                result.BeginInit();
                result.Source = source;
                result.Transform = new ScaleTransform(width / (double)source.PixelWidth, height / (double)source.PixelHeight);
                result.EndInit();
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return default;
            }

            return result;
        }

        public static ImageSource IconForShare(string fileName)
        {
            try
            {
                return new ImageSourceConverter().ConvertFromString(fileName) as ImageSource;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return null;
        }
    }
}
