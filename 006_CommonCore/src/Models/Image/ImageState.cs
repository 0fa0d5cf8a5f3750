/*
 * Keeps the zoom scale and the position of the shown image in device pixels, and converts between
 * view coordinates and image pixels by multiplying view units by the DPI scale. Each change of
 * image size, grid size, DPI, compare mode, zoom or pan either sets the scale through
 * ApplyZoomMode or ZoomScaleToPointChange or moves the image directly. It then passes through
 * UpdatePosition, which clamps the position and raises change events. Until a grid size is
 * supplied, fit-to-screen falls back to 1.
 */
using System;
using System.Drawing;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Models.FlipRotate;
using Common.Native.Models;
using Prism.Events;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Zoom and pan of the shown image. The scale is screen pixels per image pixel; the position is
    /// the top-left corner of the image in screen pixels of the view, negative when the image is
    /// moved past the view's edge. An image smaller than the view is centred.
    /// </summary>
    public class ImageState : IImageState
    {
        /// <summary>
        /// Each step multiplies or divides the scale by 1.25, so two steps in from 1 give 1.5625.
        /// </summary>
        private const double ZoomStep = 1.25;
        /// <summary>
        /// One standard wheel notch; the int overload of ZoomScaleToPointChange divides the delta
        /// by it, so a delta of 240 counts as two steps.
        /// </summary>
        private const double MouseWheelDelta = 120d;

        private readonly IImageSizeCalculator _imageSizeCalculator;
        private Size _imageSize;
        /// <summary>
        /// Size of the grid that hosts the image, in view units; GetGridSizeInPixels halves its
        /// width in compare mode and multiplies it by _dpiScale.
        /// </summary>
        private System.Windows.Size _gridSize;
        /// <summary>
        /// Device pixels per view unit: 1 when DPI scaling is off, and dpi / 96 after DpiChanged,
        /// so 144 dpi gives 1.5.
        /// </summary>
        private double _dpiScale = 1d;
        private double _scale = 1d;
        /// <summary>
        /// Top-left corner of the image in device pixels, kept in range by UpdatePosition.
        /// </summary>
        private Point _position;
        private ZoomModeEnum _zoomMode;
        private FlipRotateInfo _flipRotateInfo = new FlipRotateInfo();
        private bool _isCompareVisible;
        private ImageLoadState _imageLoadState;
        /// <summary>
        /// These fields hold the last values passed to the per-value events. At their defaults, the
        /// first RaiseImageStateInfo raises ScaleChanged, ZoomModeChanged and
        /// FitToScreenScaleChanged, and it raises PositionChanged unless the position is (0, 0).
        /// </summary>
        private Point _raisedPosition;
        private double _raisedScale;
        private ZoomModeEnum? _raisedZoomMode;
        private double _raisedFitToScreenScale;

        public ImageState(IImageSizeCalculator imageSizeCalculator, IEventAggregator eventAggregator)
        {
            _imageSizeCalculator = imageSizeCalculator;
            // Fit is set before any image or grid is known; the first ApplyZoomMode computes its
            // scale.
            _zoomMode = GetDefaultZoomMode();
        }

        public event Action<ImageLoadState> ImageLoadStateChanged;
        public event Action<Point> PositionChanged;
        public event Action<double> ScaleChanged;
        public event Action<ZoomModeEnum> ZoomModeChanged;
        public event Action<bool> IsCompareVisibleChanged;
        public event Action<System.Windows.Size> ImagesGridSizeChanged;
        public event Action ImageUpdating;
        public event Action ImageUpdated;
        public event Action<double> FitToScreenScaleChanged;
        public event Action<ImageStateInfo> ImageStateInfoChanged;

        public Action<ImageStateInfo> ForceUpdateImageStateInfo { get; set; }

        public ImageStateInfo ImageStateInfo =>
            new ImageStateInfo(_imageSize, _gridSize, _dpiScale, _scale, _position, _zoomMode, _flipRotateInfo);

        public double MaxZoom => 8d;

        /// <summary>
        /// Never above 1, so a small image can't be zoomed out below actual size: 500×300 in a
        /// 1000×600 grid gives fit 2 and MinZoom 1.
        /// </summary>
        public double MinZoom => Math.Min(GetFitToScreenScale(), 1d);

        public void SetImageLoadState(ImageLoadState imageLoadState)
        {
            _imageLoadState = imageLoadState;
            // Raised on each call, even when the state is unchanged.
            ImageLoadStateChanged?.Invoke(imageLoadState);
        }

        public ImageLoadState GetImageLoadState() => _imageLoadState;

        public void InitImageState(Size fullImageSize)
        {
            _imageSize = fullImageSize;
            // Every new image starts centred in Fit mode, whatever mode was in use before.
            ApplyZoomMode(GetDefaultZoomMode());
        }

        public void LoadMode(System.Windows.Size parentGridSize, bool isUseDpiScale)
        {
            _gridSize = parentGridSize;
            // The DPI scale is taken now; it changes again only through this call, the
            // four-argument UpdateImageState or DpiChanged.
            _dpiScale = isUseDpiScale ? MonitorInfo.ScaleDpi : 1d;
            // Re-applies the current mode so that its scale and centring match the new grid.
            ApplyZoomMode(_zoomMode);
        }

        public void UpdateImageState(Size fullImageSize, FlipRotateInfo flipRotateInfo)
        {
            // Listeners get ImageUpdating before, and ImageUpdated after, the state events raised
            // by ApplyZoomMode.
            ImageUpdating?.Invoke();
            _imageSize = fullImageSize;
            // A null flipRotateInfo keeps the previous one.
            _flipRotateInfo = flipRotateInfo ?? _flipRotateInfo;
            // The current mode is kept; in a free zoom the scale stays and the image is
            // re-centred.
            ApplyZoomMode(_zoomMode);
            ImageUpdated?.Invoke();
        }

        public void UpdateImageState(Size fullImageSize, System.Windows.Size parentGridSize, bool isUseDpiScale, FlipRotateInfo flipRotateInfo)
        {
            // Grid and DPI are stored first so that the delegated call computes with them.
            _gridSize = parentGridSize;
            _dpiScale = isUseDpiScale ? MonitorInfo.ScaleDpi : 1d;
            UpdateImageState(fullImageSize, flipRotateInfo);
        }

        public void ZoomScaleStepChange(bool isIncrease)
        {
            ZoomScaleChange(isIncrease ? _scale * ZoomStep : _scale / ZoomStep);
        }

        public void ZoomScaleChange(double scale)
        {
            // Anchors the zoom at the grid's centre, in view units.
            ZoomScaleToPointChange(scale, new Point(_gridSize.Width / 2, _gridSize.Height / 2));
        }

        /// <summary>
        /// The image point under newPosition (in view units) stays under it.
        /// </summary>
        public void ZoomScaleToPointChange(double scale, Point newPosition)
        {
            // Taken before the scale changes; if it were computed afterwards it would use the new
            // scale, and the anchor would drift.
            var imagePoint = GetImagePoint(newPosition);
            // An explicit scale switches to free zoom, so later grid or DPI changes keep this
            // scale instead of refitting.
            _zoomMode = ZoomModeEnum.Zoom;
            // A request of 10 becomes 8, and one below MinZoom becomes MinZoom.
            _scale = Math.Max(MinZoom, Math.Min(MaxZoom, scale));
            // Solves anchor = imagePoint × scale + position. At scale 1, position (0, 0), DPI 1
            // and anchor (100, 50), zooming to 2 gives position (−100, −50), and (100 − (−100)) /
            // 2 is again 100.
            _position = new Point(newPosition.X * _dpiScale - imagePoint.X * _scale, newPosition.Y * _dpiScale - imagePoint.Y * _scale);
            // Clamping can move the image off the anchor near its edges, or when the image becomes
            // smaller than the view.
            UpdatePosition();
        }

        /// <summary>
        /// scaleDelta is a mouse wheel delta; one notch zooms by one step.
        /// </summary>
        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            // The exponent is fractional for partial notches: 120 multiplies by 1.25, −240 divides
            // by 1.5625, and 60 multiplies by about 1.118.
            ZoomScaleToPointChange(_scale * Math.Pow(ZoomStep, scaleDelta / MouseWheelDelta), newPosition);
        }

        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition)
        {
            // This call sets the mode to Zoom and raises the events. The mode is then overwritten
            // and the events are raised again, so listeners see Zoom first and
            // ImageStateInfoChanged fires twice.
            ZoomScaleToPointChange(GetScale(zoomMode), newPosition);
            _zoomMode = zoomMode;
            RaiseImageStateInfo();
        }

        public void ZoomImageToPoint(Point newZoomPosition)
        {
            // Scale 1 always lies inside the clamp range, since MinZoom is at most 1 and MaxZoom
            // is 8.
            ZoomScaleToPointChange(1d, newZoomPosition);
        }

        public void MoveImage(Vector offset, Point currentPosition)
        {
            // The offset is in view units and is converted to device pixels; UpdatePosition then
            // stops the drag at the image edges.
            _position = new Point(_position.X + offset.X * _dpiScale, _position.Y + offset.Y * _dpiScale);
            UpdatePosition();
        }

        public void ParentGridSizeChanged(System.Windows.Size size)
        {
            _gridSize = size;
            ImagesGridSizeChanged?.Invoke(size);
            // Re-centres the image, so a pan made in free zoom is lost, though its scale is kept.
            ApplyZoomMode(_zoomMode);
        }

        public void DpiChanged(double dpi)
        {
            _dpiScale = dpi / 96d;
            ApplyZoomMode(_zoomMode);
        }

        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            ApplyZoomMode(zoomMode);
        }

        public bool IsCanMoveImage()
        {
            var gridSize = GetGridSizeInPixels();
            // True when the scaled image is larger than the view on either axis, the only case in
            // which ClampAxis leaves room to pan.
            return _imageSize.Width * _scale > gridSize.Width || _imageSize.Height * _scale > gridSize.Height;
        }

        /// <summary>
        /// While the before and after images are shown side by side, each gets half the view's
        /// width.
        /// </summary>
        public void SetIsCompareVisible(bool isVisible)
        {
            _isCompareVisible = isVisible;
            IsCompareVisibleChanged?.Invoke(isVisible);
            ApplyZoomMode(_zoomMode);
        }

        public IImageState Reset()
        {
            _isCompareVisible = false;
            // Fit mode and centring are restored; the image size, DPI and flip or rotation stay.
            ApplyZoomMode(GetDefaultZoomMode());
            return this;
        }

        /// <summary>
        /// The part of the image inside the view, in image pixels.
        /// </summary>
        public Rectangle GetVisibleImageRect()
        {
            var gridSize = GetGridSizeInPixels();
            var imageRect = new Rectangle(0, 0, _imageSize.Width, _imageSize.Height);
            // Floor and Ceiling count pixels that are only partly visible. For an image of
            // 4000×3000 at scale 0.5, position (−500, −200) and grid 1000×600 at DPI 1, this gives
            // x 1000, y 400, width 2000 and height 1200.
            var visible = new Rectangle((int)Math.Floor(-_position.X / _scale), (int)Math.Floor(-_position.Y / _scale),
                (int)Math.Ceiling(gridSize.Width / _scale), (int)Math.Ceiling(gridSize.Height / _scale));
            // A centred small image has a positive position, so the visible rectangle starts
            // before 0 and the intersection trims it to the image.
            return Rectangle.Intersect(imageRect, visible);
        }

        public System.Drawing.Point GetImagePointInPixel(Point mousePosition)
        {
            var imagePoint = GetImagePoint(mousePosition);
            return new System.Drawing.Point((int)Math.Floor(imagePoint.X), (int)Math.Floor(imagePoint.Y));
        }

        public Point GetPixelPointFromImagePoint(Point imagePoint)
        {
            // Inverse of GetImagePoint: turns image pixels into view units.
            return new Point((imagePoint.X * _scale + _position.X) / _dpiScale, (imagePoint.Y * _scale + _position.Y) / _dpiScale);
        }

        /// <summary>
        /// The image point, in image pixels, under a point of the view.
        /// </summary>
        public Point GetImagePoint(Point mousePosition)
        {
            // The result falls outside 0..size when the point lies beyond the image.
            return new Point((mousePosition.X * _dpiScale - _position.X) / _scale, (mousePosition.Y * _dpiScale - _position.Y) / _scale);
        }

        public Size GetImageSize() => _imageSize;

        /// <summary>
        /// The size the image takes in the view, in view units.
        /// </summary>
        public System.Windows.Size GetPartImageSize()
        {
            var gridSize = GetGridSizeInPixels();
            // Capped at the grid, so a zoomed-in image reports the grid's size.
            return new System.Windows.Size(Math.Min(_imageSize.Width * _scale, gridSize.Width) / _dpiScale,
                Math.Min(_imageSize.Height * _scale, gridSize.Height) / _dpiScale);
        }

        public double GetFitToScreenScale()
        {
            var gridSize = GetGridSizeInPixels();
            // Without an image or grid size, for example before LoadMode, 1 is returned, which
            // keeps MinZoom and the fit modes at 1.
            if (_imageSize.Width <= 0 || _imageSize.Height <= 0 || gridSize.Width <= 0 || gridSize.Height <= 0)
            {
                return 1d;
            }

            // The smaller ratio makes the whole image fit: 4000×3000 in a 1000×600 grid gives
            // min(0.25, 0.2) = 0.2.
            return Math.Min(gridSize.Width / _imageSize.Width, gridSize.Height / _imageSize.Height);
        }

        public bool IsScaleBiggerThanFitToScreen() => _scale > GetFitToScreenScale();

        public Size GetLowImageSize(Size imageSize)
        {
            var gridSize = GetGridSizeInPixels();
            return _imageSizeCalculator.GetLowImageSize(imageSize, (int)gridSize.Width, (int)gridSize.Height);
        }

        /// <summary>
        /// The size the image is rendered at for the current zoom; it never exceeds the image.
        /// </summary>
        public Size GetZoomImageSize(Size imageSize)
        {
            // Capped at 1 and at least one pixel per side. At scale 0.2, 4000×3000 gives 800×600;
            // at scale 2 it gives 4000×3000; and 3×3 at 0.1 gives 1×1.
            var scale = Math.Min(_scale, 1d);
            return new Size(Math.Max(1, (int)Math.Round(imageSize.Width * scale)), Math.Max(1, (int)Math.Round(imageSize.Height * scale)));
        }

        public Size GetZoomImageSize() => GetZoomImageSize(_imageSize);

        public Size GetFitToScreenImageSize(Size imageSize)
        {
            var gridSize = GetGridSizeInPixels();
            return _imageSizeCalculator.GetMaxImageSize(imageSize, (int)gridSize.Width, (int)gridSize.Height);
        }

        public ZoomModeEnum GetDefaultZoomMode() => ZoomModeEnum.Fit;

        public System.Drawing.Point GetFlipRotatePixel(System.Drawing.Point pixel)
        {
            var width = _imageSize.Width;
            var height = _imageSize.Height;
            // Flips are applied before the rotation, both in the coordinates of the unrotated
            // image.
            var x = _flipRotateInfo.FlipHorizontal ? width - 1 - pixel.X : pixel.X;
            var y = _flipRotateInfo.FlipVertical ? height - 1 - pixel.Y : pixel.Y;

            switch (_flipRotateInfo.Angle)
            {
                case RotationAngle.Rotate90:
                    // For a 4×3 image, pixel (0, 0) goes to (0, 3); under Rotate270 it would go to
                    // (2, 0).
                    return new System.Drawing.Point(y, width - 1 - x);
                case RotationAngle.Rotate180:
                    return new System.Drawing.Point(width - 1 - x, height - 1 - y);
                case RotationAngle.Rotate270:
                    return new System.Drawing.Point(height - 1 - y, x);
                default:
                    return new System.Drawing.Point(x, y);
            }
        }

        /// <summary>
        /// Sets the mode and its scale, then centres the image. For an image larger than the view,
        /// the centred position already lies inside ClampAxis's range, so UpdatePosition keeps it
        /// and only raises the events.
        /// </summary>
        private void ApplyZoomMode(ZoomModeEnum zoomMode)
        {
            _zoomMode = zoomMode;
            _scale = GetScale(zoomMode);
            var gridSize = GetGridSizeInPixels();
            _position = new Point((gridSize.Width - _imageSize.Width * _scale) / 2, (gridSize.Height - _imageSize.Height * _scale) / 2);
            UpdatePosition();
        }

        /// <summary>
        /// The actual-size modes show one image pixel per screen pixel; the other fixed modes fit
        /// the image into the view, never enlarging it; a free zoom keeps its scale.
        /// </summary>
        private double GetScale(ZoomModeEnum zoomMode)
        {
            switch (zoomMode)
            {
                case ZoomModeEnum.Zoom100:
                case ZoomModeEnum.Pan1To1:
                case ZoomModeEnum.ActualSize:
                case ZoomModeEnum.OneToOne:
                    return 1d;
                case ZoomModeEnum.Zoom:
                case ZoomModeEnum.Scale:
                    return _scale;
                default:
                    // Fit and every other mode land here: 500×300 in 1000×600 gives min(2, 1) = 1.
                    return Math.Min(GetFitToScreenScale(), 1d);
            }
        }

        /// <summary>
        /// Keeps the image inside the view: centred along a side where it is smaller, else with
        /// no gap at the edges.
        /// </summary>
        private void UpdatePosition()
        {
            var gridSize = GetGridSizeInPixels();
            _position = new Point(ClampAxis(_position.X, _imageSize.Width * _scale, gridSize.Width),
                ClampAxis(_position.Y, _imageSize.Height * _scale, gridSize.Height));
            RaiseImageStateInfo();
        }

        private static double ClampAxis(double position, double imageLength, double gridLength)
        {
            // Centred along this axis when the image fits: an image of 800 in a grid of 1000 gives
            // 100.
            if (imageLength <= gridLength)
            {
                return (gridLength - imageLength) / 2;
            }

            // Otherwise kept between grid − image and 0: with an image of 1500 and a grid of 1000,
            // position 100 becomes 0 and −800 becomes −500.
            return Math.Max(gridLength - imageLength, Math.Min(0d, position));
        }

        private System.Windows.Size GetGridSizeInPixels()
        {
            // Width is halved in compare mode, and both sides are turned into device pixels, the
            // unit of every scale and position here.
            var width = _isCompareVisible ? _gridSize.Width / 2 : _gridSize.Width;
            return new System.Windows.Size(width * _dpiScale, _gridSize.Height * _dpiScale);
        }

        /// <summary>
        /// Tells about each value that differs from the last time, then about the whole state.
        /// </summary>
        private void RaiseImageStateInfo()
        {
            if (_position != _raisedPosition)
            {
                _raisedPosition = _position;
                PositionChanged?.Invoke(_position);
            }

            // The comparison is exact, so any floating-point difference raises ScaleChanged.
            if (!_scale.Equals(_raisedScale))
            {
                _raisedScale = _scale;
                ScaleChanged?.Invoke(_scale);
            }

            if (_zoomMode != _raisedZoomMode)
            {
                _raisedZoomMode = _zoomMode;
                ZoomModeChanged?.Invoke(_zoomMode);
            }

            var fitToScreenScale = GetFitToScreenScale();
            if (!fitToScreenScale.Equals(_raisedFitToScreenScale))
            {
                _raisedFitToScreenScale = fitToScreenScale;
                FitToScreenScaleChanged?.Invoke(fitToScreenScale);
            }

            // Raised on every call, whether or not anything changed, with a new snapshot.
            ImageStateInfoChanged?.Invoke(ImageStateInfo);
        }
    }
}
