// Stand-in for QRCoder.Xaml (draws QR code data as a WPF image): a small working replacement over the QRCoder package's QRCodeData.
using System.Windows;
using System.Windows.Media;

namespace QRCoder.Xaml
{
    /// <summary>
    /// Draws the modules of a QR code, quiet zone included, as dark squares on a light square.
    /// </summary>
    public class XamlQRCode
    {
        private readonly QRCodeData _data;

        public XamlQRCode(QRCodeData data)
        {
            _data = data;
        }

        /// <summary>
        /// Each module is pixelsPerModule units wide, so the image is the module count times that.
        /// </summary>
        public DrawingImage GetGraphic(int pixelsPerModule)
        {
            var matrix = _data.ModuleMatrix;
            var size = matrix.Count * pixelsPerModule;

            var modules = new GeometryGroup();
            for (var y = 0; y < matrix.Count; y++)
            {
                var row = matrix[y];
                for (var x = 0; x < row.Count; x++)
                {
                    if (row[x])
                    {
                        modules.Children.Add(new RectangleGeometry(new Rect(x * pixelsPerModule, y * pixelsPerModule, pixelsPerModule, pixelsPerModule)));
                    }
                }
            }

            var drawing = new DrawingGroup();
            drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, size, size))));
            drawing.Children.Add(new GeometryDrawing(Brushes.Black, null, modules));

            var image = new DrawingImage(drawing);
            image.Freeze();
            return image;
        }
    }
}
