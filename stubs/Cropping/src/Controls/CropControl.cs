// Stand-in for the Cropping control library (a small working replacement, written for this project from the crop view model's calls): the crop surface, showing the image and its crop frame.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cropping.Enums;
using Cropping.Interfaces;
using DrawingPoint = System.Drawing.Point;
using DrawingSize = System.Drawing.Size;
using Path = System.Windows.Shapes.Path;

namespace Cropping.Controls
{
    /// <summary>
    /// Shows the image it is given at the size of the full image's pixels, scaled to fit, turned by
    /// the frame's angle, and shades it outside the crop frame. The frame is moved by dragging it;
    /// Frame reports every change. Golden-ratio guides and a rotation grid are not drawn.
    /// </summary>
    public class CropControl : Viewbox, ICrop
    {
        private readonly Grid _surface = new Grid();
        private readonly Image _image = new Image { Stretch = Stretch.Fill };
        private readonly Path _shade = new Path { Fill = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)) };
        private readonly Path _outline = new Path { Stroke = Brushes.White, Fill = Brushes.Transparent, Cursor = Cursors.SizeAll };
        private BitmapSource _sourceImage;
        private Point? _dragPoint;

        public CropControl()
        {
            _surface.Children.Add(_image);
            _surface.Children.Add(_shade);
            _surface.Children.Add(_outline);
            Child = _surface;
            Frame.Changed += Draw;
            _outline.MouseLeftButtonDown += (sender, e) => _dragPoint = _outline.CaptureMouse() ? e.GetPosition(_surface) : null;
            _outline.MouseMove += OutlineMouseMove;
            _outline.MouseLeftButtonUp += (sender, e) =>
            {
                _dragPoint = null;
                _outline.ReleaseMouseCapture();
            };
        }

        public CropFrame Frame { get; } = new CropFrame();

        public void SetImage(BitmapSource image, DrawingSize fullImageSize)
        {
            UpdateImage(image);
            Frame.SetImageSize(fullImageSize);
        }

        public void UpdateImage(BitmapSource image)
        {
            _sourceImage = image;
            _image.Source = image;
        }

        public BitmapSource GetSourceImage()
        {
            return _sourceImage;
        }

        public void SetImageData(DrawingSize fullImageSize, DrawingSize cropSize, double cropAngle, DrawingPoint cropCenter)
        {
            Frame.SetImageData(fullImageSize, cropSize, cropAngle, cropCenter);
        }

        public void SetImageAndImageData(BitmapSource image, DrawingSize fullImageSize, DrawingSize cropSize, double cropAngle, DrawingPoint cropCenter)
        {
            UpdateImage(image);
            Frame.SetImageData(fullImageSize, cropSize, cropAngle, cropCenter);
        }

        public void ResetImageData()
        {
            Frame.ResetImageData();
        }

        public void SetCropRatio(CropRatioEnum cropRatio, double customWidth, double customHeight)
        {
            Frame.SetCropRatio(cropRatio, customWidth, customHeight);
        }

        public void SetImageAngle(double angle)
        {
            Frame.SetImageAngle(angle);
        }

        public void SetImageAngleProcessing(double angle)
        {
            Frame.SetImageAngle(angle);
        }

        public void SetIsRotating(bool isRotating)
        {
        }

        public void SetCropPixelWidth(int width)
        {
            Frame.SetCropPixelWidth(width);
        }

        public void SetCropPixelHeight(int height)
        {
            Frame.SetCropPixelHeight(height);
        }

        public void SetGoldenRatio(bool isGoldenRatio)
        {
        }

        private void OutlineMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragPoint is Point start)
            {
                var point = e.GetPosition(_surface);
                var dx = (int)(point.X - start.X);
                var dy = (int)(point.Y - start.Y);
                _dragPoint = new Point(start.X + dx, start.Y + dy);
                Frame.Move(dx, dy);
            }
        }

        /// <summary>
        /// The surface is as large as the full image in pixels, so the frame is drawn in the
        /// image's pixels and the Viewbox scales both to fit.
        /// </summary>
        private void Draw()
        {
            var imageSize = Frame.ImageSize;
            var location = Frame.Location;
            var whole = new Rect(0, 0, imageSize.Width, imageSize.Height);
            var crop = new Rect(location.X, location.Y, Frame.Size.Width, Frame.Size.Height);

            _surface.Width = imageSize.Width;
            _surface.Height = imageSize.Height;
            _image.RenderTransform = new RotateTransform(Frame.Angle, Frame.Center.X, Frame.Center.Y);
            _shade.Data = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(whole), new RectangleGeometry(crop));
            _outline.Data = new RectangleGeometry(crop);
            _outline.StrokeThickness = Math.Max(1, Math.Max(imageSize.Width, imageSize.Height) / 400.0);
        }
    }
}
