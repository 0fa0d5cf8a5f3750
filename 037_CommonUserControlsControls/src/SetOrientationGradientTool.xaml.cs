/*
 * Lets the user move, stretch and rotate a gradient band over this control, keeping three
 * dependency properties in step with the band on screen: CenterPoint as a 0–1 fraction of this
 * control's size, AngleRadians, and Blend as the band's height relative to this control's height.
 * Outside changes go through the change callbacks into InitCenterLocation, SetAngle and Resize,
 * which place GradientControl and MoveThumb on the canvas. Drags on the move, resize and rotate
 * thumbs work the other way and write the properties back. Both elements share one
 * RotateTransform, created on first use. GradientChangedCommand runs with true at most once per
 * timer tick during drags and with false when a drag completes; until Loaded runs InitControl
 * there is no timer, so previews are skipped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common.UI.Consts;

namespace Common.UserControls.Controls
{
    public partial class SetOrientationGradientTool
    {
        /// <summary>
        /// Relative center of the band; InitCenterLocation clamps each coordinate to 0–1 on every
        /// change, so (0.5, 0.5) is the middle of this control.
        /// </summary>
        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.Register("CenterPoint",
                typeof(Point),
                typeof(SetOrientationGradientTool),
                new PropertyMetadata(CenterPointPropertyChangedCallback));

        /// <summary>
        /// Orientation in radians. A change re-enters SetAngle in degrees, and SetAngle writes back
        /// the angle folded into -180..180, so an outside value of 4π settles on 0.
        /// </summary>
        public static readonly DependencyProperty AngleRadiansProperty =
            DependencyProperty.Register("AngleRadians",
                typeof(double),
                typeof(SetOrientationGradientTool),
                new PropertyMetadata(0.0, AngleRadiansPropertyChangedCallback));

        /// <summary>
        /// The band is 2 × Blend × ActualHeight tall, so Blend 0.25 on a 400-pixel control gives a
        /// 200-pixel band.
        /// </summary>
        public static readonly DependencyProperty BlendProperty =
            DependencyProperty.Register("Blend",
                typeof(double),
                typeof(SetOrientationGradientTool),
                new PropertyMetadata(BlendPropertyChangedCallback));

        /// <summary>
        /// Written by SetHeight and SetWidth as the render size of GradientControl; this class
        /// never reads it.
        /// </summary>
        public static readonly DependencyProperty InnerControlSizeProperty =
            DependencyProperty.Register("InnerControlSize",
                typeof(Size),
                typeof(SetOrientationGradientTool),
                new PropertyMetadata(new Size()));

        /// <summary>
        /// Written alongside InnerControlSize as this control's own render size.
        /// </summary>
        public static readonly DependencyProperty ScreenImageSizeProperty =
            DependencyProperty.Register("ScreenImageSize",
                typeof(Size),
                typeof(SetOrientationGradientTool),
                new PropertyMetadata(new Size()));

        /// <summary>
        /// Executed with true for throttled previews during drags and with false when a drag
        /// completes.
        /// </summary>
        public static DependencyProperty GradientChangedCommandProperty =
            DependencyProperty.Register("GradientChangedCommand",
                typeof(ICommand),
                typeof(SetOrientationGradientTool));

        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(SetOrientationGradientTool), new PropertyMetadata(0d));

        /// <summary>
        /// Receives the angle SetAngle is given, before it is folded into -180..180.
        /// </summary>
        public static readonly DependencyProperty RotationCursorAngleProperty =
            DependencyProperty.Register("RotationCursorAngle", typeof(double), typeof(SetOrientationGradientTool), new PropertyMetadata(0d));

        public static readonly DependencyProperty MoveThumbDiameterProperty =
            DependencyProperty.Register("MoveThumbDiameter", typeof(int), typeof(SetOrientationGradientTool), new PropertyMetadata(20));

        public static readonly DependencyProperty MoveThumbStrokeThicknessProperty =
            DependencyProperty.Register("MoveThumbStrokeThickness", typeof(int), typeof(SetOrientationGradientTool), new PropertyMetadata(3));

        /// <summary>
        /// Band angle in degrees at drag start; Rotate adds the measured turn to it.
        /// </summary>
        private double _initAngle;
        /// <summary>
        /// Set by preview requests and cleared by the final one; PreviewGradient runs the command
        /// only while it is set.
        /// </summary>
        private bool _isPreviewUpdateNeeded;
        /// <summary>
        /// Band center in this control's pixels, clamped to its bounds.
        /// </summary>
        private Point _centerAbsoluteLocation;
        private Point _renderTransformOrigin;
        /// <summary>
        /// Rotation pivot in canvas coordinates, captured when a rotate drag starts.
        /// </summary>
        private Point _centerTransformPoint;
        /// <summary>
        /// Vector from the pivot to the mouse at rotate start; later angles are measured against
        /// it.
        /// </summary>
        private Vector _startVector;
        private RotateTransform _rotateTransform;

        private DispatcherTimer _previewUpdateTimer;

        /// <summary>
        /// Height and Width below are the requested values this class sets, while ActualHeight is
        /// the laid-out one.
        /// </summary>
        private double _controlTop => Canvas.GetTop(GradientControl);

        private double _controlLeft => Canvas.GetLeft(GradientControl);

        private double _controlActualHeight => GradientControl.ActualHeight;

        private double _controlHeight => GradientControl.Height;

        private double _controlWidth => GradientControl.Width;

        private double _controlMinHeight => GradientControl.MinHeight;

        public Point CenterPoint
        {
            get => (Point)GetValue(CenterPointProperty);
            set => SetValue(CenterPointProperty, value);
        }

        public double AngleRadians
        {
            get => (double)GetValue(AngleRadiansProperty);
            set => SetValue(AngleRadiansProperty, value);
        }

        public double Blend
        {
            get => (double)GetValue(BlendProperty);
            set => SetValue(BlendProperty, value);
        }

        public Size InnerControlSize
        {
            get => (Size)GetValue(InnerControlSizeProperty);
            set => SetValue(InnerControlSizeProperty, value);
        }

        public Size ScreenImageSize
        {
            get => (Size)GetValue(ScreenImageSizeProperty);
            set => SetValue(ScreenImageSizeProperty, value);
        }

        public ICommand GradientChangedCommand
        {
            get => (ICommand)GetValue(GradientChangedCommandProperty);
            set => SetValue(GradientChangedCommandProperty, value);
        }

        public double Angle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        public double RotationCursorAngle
        {
            get => (double)GetValue(RotationCursorAngleProperty);
            set => SetValue(RotationCursorAngleProperty, value);
        }

        public int MoveThumbDiameter
        {
            get => (int)GetValue(MoveThumbDiameterProperty);
            set => SetValue(MoveThumbDiameterProperty, value);
        }

        public int MoveThumbStrokeThickness
        {
            get => (int)GetValue(MoveThumbStrokeThicknessProperty);
            set => SetValue(MoveThumbStrokeThicknessProperty, value);
        }

        /// <summary>
        /// Setup waits for Loaded because width, height and center are all computed from
        /// ActualWidth and ActualHeight.
        /// </summary>
        public SetOrientationGradientTool()
        {
            InitializeComponent();
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }

        /// <summary>
        /// Also fires when this class writes CenterPoint itself; the re-entry then writes the same
        /// clamped value, which raises no further change.
        /// </summary>
        private static void CenterPointPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SetOrientationGradientTool)?.InitCenterLocation();
        }

        private static void AngleRadiansPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SetOrientationGradientTool)?.SetAngleInDegrees();
        }

        /// <summary>
        /// Each Blend change, including the one the drag Resize writes, resizes and recenters the
        /// band.
        /// </summary>
        private static void BlendPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as SetOrientationGradientTool)?.Resize();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is SetOrientationGradientTool view)
            {
                view.InitControl();
            }
        }

        /// <summary>
        /// Skips the first sizing, when the previous size is empty, and leaves setup to
        /// InitControl. Later size changes rebuild width, height and position from the stored Blend
        /// and CenterPoint fractions.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize != new Size())
            {
                InitializeControlWidth();
                InitializeControlHeight();
                InitCenterLocation();
            }
        }

        /// <summary>
        /// The band moves at once on each delta; the command is only scheduled for preview.
        /// </summary>
        private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);

            Move(dragDelta);
            ExecuteGradientChanged(true);
        }

        private void ResizeThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            InitTransform();
        }

        /// <summary>
        /// The thumb's VerticalAlignment tells which edge it sits on. Handled stops the delta from
        /// routing further.
        /// </summary>
        private void ResizeThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is FrameworkElement thumb)
            {
                var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);

                Resize(dragDelta, thumb.VerticalAlignment);

                e.Handled = true;
                ExecuteGradientChanged(true);
            }
        }

        private void RotateThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            RotateDragStarted();
        }

        private void RotateThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Rotate();
            ExecuteGradientChanged(true);
        }

        /// <summary>
        /// Runs the final command execution and ends the throttled previews.
        /// </summary>
        private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            ExecuteGradientChanged(false);
        }

        /// <summary>
        /// Does nothing while ActualHeight is zero, before layout; InitControl or OnSizeChanged
        /// then apply Blend once a size exists.
        /// </summary>
        public void Resize()
        {
            if (Math.Abs(ActualHeight) > double.Epsilon)
            {
                SetHeight(2 * Blend * ActualHeight);
                SetAbsoluteLocationByCenterLocation();
            }
        }

        public void SetAngleInDegrees()
        {
            var angleDegrees = RadiansToDegrees(AngleRadians);

            SetAngle(angleDegrees);
        }

        #region Handlers

        /// <summary>
        /// MoveThumb shares the band's rotation, so its delta is passed through the same transform
        /// to get canvas offsets. The new center is clamped to this control's bounds and the band
        /// recentered on it.
        /// </summary>
        private void Move(Point dragDelta)
        {
            InitTransform();

            dragDelta = _rotateTransform.Transform(dragDelta);

            var locationX = _centerAbsoluteLocation.X + dragDelta.X;
            var locationY = _centerAbsoluteLocation.Y + dragDelta.Y;

            SetCenterLocationByAbsolute(new Point(locationX, locationY));

            SetAbsoluteLocationByCenterLocation();
        }

        /// <summary>
        /// Shrinks or grows the band from the dragged edge while the opposite edge stays in place
        /// on screen. heightDelta is positive when the band shrinks, i.e. the top thumb dragged
        /// down or the bottom thumb dragged up. It is capped so the height cannot drop below
        /// MinHeight; growth is limited only by the MaxHeight clamp in SetHeight.
        /// </summary>
        private void Resize(Point dragDelta, VerticalAlignment resizerVerticalAlignment)
        {
            var angleInRadians = AngleRadians;
            var plus = resizerVerticalAlignment == VerticalAlignment.Bottom ? -1 : 1;

            var heightDelta = Math.Min(plus * dragDelta.Y, _controlActualHeight - _controlMinHeight);

            // These terms offset Left and Top for the pivot at RenderTransformOrigin moving as the
            // height changes under rotation. At angle 0 they vanish. For the top thumb, dragging
            // down 10 pixels then gives Top + 10 and Height − 10, so the bottom edge stays put.
            var yShift = _controlTop + _renderTransformOrigin.Y * heightDelta * (1 - Math.Cos(-angleInRadians));
            var xShift = _controlLeft - _renderTransformOrigin.Y * heightDelta * Math.Sin(-angleInRadians);

            if (resizerVerticalAlignment == VerticalAlignment.Top)
            {
                yShift = yShift + heightDelta * Math.Cos(-angleInRadians);
                xShift = xShift + heightDelta * Math.Sin(-angleInRadians);
            }

            SetLocation(xShift, yShift);

            // A drag longer than the current height passes the opposite edge, so the band is
            // turned by 180 degrees.
            var heightEnd = plus * dragDelta.Y > _controlHeight;

            if (heightEnd)
            {
                SetAngle(_rotateTransform.Angle + 180.0);
            }

            var height = Math.Max(_controlHeight - heightDelta, _controlMinHeight);

            SetHeight(height);

            SetCenterLocationByAbsoluteLocation();

            // Stores the new height as Blend, e.g. 200 / 2 / 400 = 0.25. SetCurrentValue keeps any
            // binding on Blend, and the callback's Resize sets the same height again.
            SetCurrentValue(BlendProperty, height / 2.0 / ActualHeight);
        }

        /// <summary>
        /// New angle is the start angle plus the signed turn, in degrees rounded to whole numbers,
        /// between the start vector and the current vector from the pivot to the mouse.
        /// </summary>
        private void Rotate()
        {
            var transformPositionPoint = Point.Subtract(Mouse.GetPosition(GradientCanvas), _centerTransformPoint);
            var angleBetween = Vector.AngleBetween(_startVector, transformPositionPoint);

            var angle = _initAngle + Math.Round(angleBetween, 0);

            SetAngle(angle);
        }

        /// <summary>
        /// Width comes before height because it sets MaxHeight, which SetHeight clamps to. The
        /// center comes after both because CenterElement uses the band's Width and Height.
        /// </summary>
        private void InitControl()
        {
            InitTimer();
            InitializeControlWidth();
            InitializeControlHeight();
            InitCenterLocation();
            InitTransform();
        }

        /// <summary>
        /// Replaces any earlier timer with one on this control's dispatcher at the UITimingConsts
        /// interval. PreviewGradient stops it after each tick, so all deltas between two ticks give
        /// a single preview execution.
        /// </summary>
        private void InitTimer()
        {
            if (_previewUpdateTimer != null)
            {
                _previewUpdateTimer.Stop();
                _previewUpdateTimer = null;
            }

            _previewUpdateTimer = new DispatcherTimer(UITimingConsts.GradientToolPreviewUpdate, DispatcherPriority.Normal, (s, e) =>
            {
                PreviewGradient();
            }, Dispatcher);
        }

        /// <summary>
        /// Clamps CenterPoint, converts it to pixels, then places MoveThumb and the band on that
        /// point.
        /// </summary>
        private void InitCenterLocation()
        {
            SetCenterLocationByRelative(CenterPoint);
            SetAbsoluteLocationByCenterLocation();
        }

        /// <summary>
        /// Band width is twice this control's diagonal, e.g. 300×400 gives 500 and then 1000. Half
        /// the band thus spans at least the distance from any center to the farthest corner. The
        /// same value caps the band's height.
        /// </summary>
        private void InitializeControlWidth()
        {
            var width = GetHypotenuse(ActualWidth, ActualHeight);

            SetWidth(width * 2);
            SetMaxHeight(width * 2);
        }

        private void InitializeControlHeight()
        {
            SetHeight(2 * Blend * ActualHeight);
        }

        /// <summary>
        /// Pivot is the render origin in the band's own frame, mapped to the canvas by
        /// TranslatePoint.
        /// </summary>
        private void RotateDragStarted()
        {
            Point rotateTransformOrigin = new Point(_controlWidth * _renderTransformOrigin.X, _controlHeight * _renderTransformOrigin.Y);
            _centerTransformPoint = GradientControl.TranslatePoint(rotateTransformOrigin, GradientCanvas);

            Point translationVectorPoint = _centerTransformPoint;
            Point vectorPoint = Mouse.GetPosition(GradientCanvas);

            _startVector = Point.Subtract(vectorPoint, translationVectorPoint);

            InitTransform();
        }

        /// <summary>
        /// Also runs at drag start so Rotate and Resize use the current render origin and angle.
        /// </summary>
        private void InitTransform()
        {
            _renderTransformOrigin = GradientControl.RenderTransformOrigin;
            _rotateTransform = _rotateTransform ?? GetRotateTransform();
            _initAngle = _rotateTransform.Angle;
        }

        /// <summary>
        /// Creates the transform once and gives it to both GradientControl and MoveThumb, so both
        /// turn together.
        /// </summary>
        private RotateTransform GetRotateTransform()
        {
            if (_rotateTransform == null)
            {
                _rotateTransform = new RotateTransform(0.0);

                GradientControl.RenderTransform = _rotateTransform;
                MoveThumb.RenderTransform = _rotateTransform;
            }

            return _rotateTransform;
        }

        /// <summary>
        /// Clamps a pixel center to this control's bounds and stores the matching fraction, e.g. x
        /// = 150 on a 300-wide control gives 0.5.
        /// </summary>
        private void SetCenterLocationByAbsolute(Point absoluteCenterLocation)
        {
            var centerX = absoluteCenterLocation.X < 0 ? 0 : absoluteCenterLocation.X > ActualWidth ? ActualWidth : absoluteCenterLocation.X;
            var centerY = absoluteCenterLocation.Y < 0 ? 0 : absoluteCenterLocation.Y > ActualHeight ? ActualHeight : absoluteCenterLocation.Y;

            SetCenterAbsoluteLocation(centerX, centerY);

            CenterPoint = new Point(_centerAbsoluteLocation.X / ActualWidth, _centerAbsoluteLocation.Y / ActualHeight);
        }

        private void SetCenterAbsoluteLocation(double x, double y)
        {
            _centerAbsoluteLocation = new Point(x, y);

            CenterElement(MoveThumb, _centerAbsoluteLocation);
        }

        /// <summary>
        /// Clamps each coordinate to 0–1 before converting to pixels, e.g. (1.5, -0.2) becomes (1,
        /// 0).
        /// </summary>
        private void SetCenterLocationByRelative(Point relativeCenterLocation)
        {
            var centerX = relativeCenterLocation.X < 0 ? 0 : relativeCenterLocation.X > 1 ? 1 : relativeCenterLocation.X;
            var centerY = relativeCenterLocation.Y < 0 ? 0 : relativeCenterLocation.Y > 1 ? 1 : relativeCenterLocation.Y;

            CenterPoint = new Point(centerX, centerY);

            SetCenterAbsoluteLocation(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
        }

        /// <summary>
        /// Center of the unrotated layout box, from Canvas Left/Top and the requested Width/Height.
        /// </summary>
        private void SetCenterLocationByAbsoluteLocation()
        {
            var absoluteCenterLocation = new Point(_controlLeft + _controlWidth / 2.0, _controlTop + _controlHeight / 2.0);

            SetCenterLocationByAbsolute(absoluteCenterLocation);
        }

        private void SetAbsoluteLocationByCenterLocation()
        {
            CenterElement(GradientControl, _centerAbsoluteLocation);
        }

        private void SetLocation(double x, double y)
        {
            Canvas.SetLeft(GradientControl, x);
            Canvas.SetTop(GradientControl, y);
        }

        /// <summary>
        /// Positions by the requested Width and Height, not the laid-out size.
        /// </summary>
        private void CenterElement(FrameworkElement element, Point center)
        {
            Canvas.SetTop(element, center.Y - element.Height / 2.0);
            Canvas.SetLeft(element, center.X - element.Width / 2.0);
        }

        private void SetMaxHeight(double maxHeight)
        {
            GradientControl.MaxHeight = maxHeight;
        }

        /// <summary>
        /// Clamps to MaxHeight and MinHeight, then publishes the render sizes of the band and of
        /// this control.
        /// </summary>
        private void SetHeight(double heightInner)
        {
            if (heightInner > GradientControl.MaxHeight)
            {
                GradientControl.Height = GradientControl.MaxHeight;
            }
            else if (heightInner < GradientControl.MinHeight)
            {
                GradientControl.Height = GradientControl.MinHeight;
            }
            else
            {
                GradientControl.Height = heightInner;
            }

            InnerControlSize = GradientControl.RenderSize;
            ScreenImageSize = RenderSize;
        }

        private void SetWidth(double widthInner)
        {
            GradientControl.Width = widthInner;
            InnerControlSize = GradientControl.RenderSize;
            ScreenImageSize = RenderSize;
        }

        private void SetAngle(double angle)
        {
            RotationCursorAngle = angle;

            _rotateTransform = _rotateTransform ?? GetRotateTransform();

            // Only angles beyond ±180 are folded. % keeps the sign, then one 360 shift lands in
            // -180..180, e.g. 190 → -170, -370 → -10, while 540 → 180.
            var angleModulus = Math.Abs(angle);

            if (angleModulus > 180)
            {
                angle %= 360;

                if (angle > 180)
                {
                    angle -= 360;
                }
                else if (angle < -180)
                {
                    angle += 360;
                }
            }

            _rotateTransform.Angle = angle;

            // Writing AngleRadians re-enters SetAngle through its callback with the folded angle,
            // which then also reaches RotationCursorAngle.
            UpdateAngleRadians();

            GradientControl.InvalidateMeasure();
        }

        #endregion

        #region Math

        private double GetHypotenuse(double cathetus1, double cathetus2)
        {
            return Math.Sqrt(cathetus1 * cathetus1 + cathetus2 * cathetus2);
        }

        private double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        private double RadiansToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        #endregion

        #region Gradient

        private void UpdateAngleRadians()
        {
            var angle = _rotateTransform.Angle;

            AngleRadians = DegreesToRadians(angle);
        }

        /// <summary>
        /// A preview call only sets the flag and starts the timer, so the command waits for the
        /// next tick. The final call clears the flag and stops the timer, so no preview follows the
        /// final execution.
        /// </summary>
        private void ExecuteGradientChanged(bool isPreview)
        {
            if (isPreview)
            {
                _isPreviewUpdateNeeded = true;
                _previewUpdateTimer?.Start();

                return;
            }

            _isPreviewUpdateNeeded = false;
            _previewUpdateTimer?.Stop();

            GradientChangedCommand?.Execute(false);
        }

        /// <summary>
        /// Runs on each tick and always stops the timer, so only a new delta schedules another
        /// preview.
        /// </summary>
        private void PreviewGradient()
        {
            if (_isPreviewUpdateNeeded)
            {
                GradientChangedCommand?.Execute(true);
            }

            _previewUpdateTimer.Stop();
        }

        #endregion

    }
}
