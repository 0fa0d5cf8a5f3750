/*
 * Wraps QR code data as an IImage whose three views each render the code to a bitmap when read.
 * Every property access builds a new control on the dispatcher thread: QRCoder's XAML renderer
 * draws the code at a fixed pixel size per module, and the drawing is rasterized into a bitmap
 * that the control stretches in the chosen mode.
 */
using Common.ImageProcessing.Primitives;
using Common.Core.Images.Bitmap;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Images;
using QRCoder;
using QRCoder.Xaml;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;

namespace Common.Sharing.Models.Devices
{
    public class QRCodeImage : IImage
    {
        /// <summary>
        /// The drawing is the module count times this value on each side; for example, 33 modules
        /// give 660 pixels before the view scales it.
        /// </summary>
        private const int PixelPerModule = 20;
        private readonly QRCodeData _qrCodeData;
        private readonly IDispatcher _dispatcher;

        public double Width => 167;
        public double Height => 165;

        public IImageControl Image => CreateImageControl(_qrCodeData, Stretch.Fill);

        public IImageControl UniformToFillImage => CreateImageControl(_qrCodeData, Stretch.UniformToFill);

        public IImageControl UniformImage => CreateImageControl(_qrCodeData, Stretch.Uniform);

        public QRCodeImage(QRCodeData qrCodeData, IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _qrCodeData = qrCodeData;
        }

        private BitmapImageControl CreateImageControl(QRCodeData qrCodeData, Stretch stretch)
        {
            // Invoke runs the creation on the dispatcher thread, where WPF bitmaps and controls
            // have to be built.
            return _dispatcher.Invoke(() => new BitmapImageControl(ConvertQrToBitmapSource(qrCodeData), stretch));
        }

        private BitmapSource ConvertQrToBitmapSource(QRCodeData qrCodeData)
        {
            var xaml = new XamlQRCode(qrCodeData);
            return ToBitmapSource(xaml.GetGraphic(PixelPerModule));
        }

        private static BitmapSource ToBitmapSource(DrawingImage source)
        {
            var dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawImage(source, new Rect(new Point(), new Size(source.Width, source.Height)));
            }

            // At 96 dpi one device-independent unit is one pixel, so the bitmap matches the
            // drawing size; the int cast truncates any fraction.
            var dpi = 96d;
            var rtb = new RenderTargetBitmap((int)source.Width, (int)source.Height, dpi, dpi, PixelFormats.Pbgra32);
            rtb.Render(dv);
            return rtb;
        }

        public Task<IImage> GetImagePartAsync(IntRect intRect, CancellationToken token = default)
        {
            return null;
        }
    }
}
