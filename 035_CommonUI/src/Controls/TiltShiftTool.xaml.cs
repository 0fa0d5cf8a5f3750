/*
 * A WPF control that lets the user drag, resize and rotate a tilt-shift band on a canvas. The band
 * is drawn as an inner element `control` inside an outer element `controlOuter`, with `moveThumb`
 * as the drag handle. Relative dependency properties are turned into pixel sizes and Canvas
 * positions, and drag handlers turn pixels back into those properties. These are `CenterPoint`,
 * `CenterRegion`, `GradientRegion` and `AngleRadians`. One `RotateTransform` is shared by the
 * three elements and created lazily. Setup happens in `OnLoaded`, which sets
 * `IsControlInitialized` and then runs `InitControl`; the rotate and resize paths rely on that
 * having run. While dragging, a `DispatcherTimer` throttles preview calls of
 * `TiltShiftChangedCommand` with true, and completing a drag executes the command with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Cursors.Helpers;
using Common.UI.Consts;
using Common.UI.Helpers;

namespace Common.UI.Controls
{
    public partial class TiltShiftTool : UserControl
    {
        /// <summary>
        /// Minimum pixel gap for resizes: the inner height must exceed it, and the outer height
        /// must stay more than this above the inner height.
        /// </summary>
        private const double MinControlHeight = 20.0;
        /// <summary>
        /// Band center in canvas pixels, which is the point that CenterElement centers `moveThumb`,
        /// `control` and `controlOuter` on.
        /// </summary>
        private Point _centerAbslouteLocation;
        /// <summary>
        /// Cached render transform origin of `control`, which RotateDragStarted uses to locate the
        /// rotation pivot.
        /// </summary>
        private Point _renderTransformOrigin;
        /// <summary>
        /// Rotation pivot in canvas coordinates, captured when a rotate drag starts; Rotate
        /// measures mouse vectors from it.
        /// </summary>
        private Point _centerTransformPoint;
        private Point _startPoint;
        /// <summary>
        /// Vector from the pivot to the mouse at rotate start; Rotate compares each later mouse
        /// vector against it.
        /// </summary>
        private Vector _startVector;
        /// <summary>
        /// The one rotation shared by `control`, `moveThumb` and `controlOuter`; it stays null
        /// until InitTransform creates it.
        /// </summary>
        private RotateTransform _rotateTransform;
        /// <summary>
        /// Set by drag steps so the next timer tick sends a preview, and cleared when a drag
        /// completes.
        /// </summary>
        private bool _isPreviewUpdateNeeded;

        /// <summary>
        /// Each drag step starts this timer, and its tick stops it again after sending at most one
        /// preview.
        /// </summary>
        private DispatcherTimer _previewUpdateTimer;

        /// <summary>
        /// Width divided by height of the inner element, refreshed whenever either size is set;
        /// ellipse measuring and outer resizing keep this proportion.
        /// </summary>
        private double _aspectRatio;
        /// <summary>
        /// AngleRadians converted to degrees when a rotate drag starts; Rotate adds the drag angle
        /// to it.
        /// </summary>
        private double _startAngle;

        /// <summary>
        /// The Actual* accessors give the laid-out size of the inner element, while the two below
        /// give its explicitly assigned Height and Width.
        /// </summary>
        private double _controlActualHeight => control.ActualHeight;

        private double _controlActualWidth => control.ActualWidth;

        private double _controlHeight => control.Height;

        private double _controlWidth => control.Width;

        /// <summary>
        /// The change callback moves the render transform origin to the element middle (0.5, 0.5)
        /// when true and to top center (0.5, 0.0) when false.
        /// </summary>
        public static readonly DependencyProperty IsControlInitializedProperty =
            DependencyProperty.Register("IsControlInitialized",
                typeof(bool), typeof(TiltShiftTool),
                new PropertyMetadata(false, IsControlInitializedPropertyChangedCallback));

        public bool IsControlInitialized
        {
            get => (bool)GetValue(IsControlInitializedProperty);
            set => SetValue(IsControlInitializedProperty, value);
        }

        /// <summary>
        /// Band center as fractions of this control's ActualWidth and ActualHeight, so (0.5, 0.5)
        /// is the middle; every change repositions the elements.
        /// </summary>
        public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register("CenterPoint",
            typeof(Point), typeof(TiltShiftTool), new PropertyMetadata(OnCenterPointPropertyChanged));

        public Point CenterPoint
        {
            get => (Point)GetValue(CenterPointProperty);
            set => SetValue(CenterPointProperty, value);
        }

        /// <summary>
        /// Rotation in radians; outside changes reach the transform through UpdateAngle, and rotate
        /// drags write back through UpdateAngleRadians.
        /// </summary>
        public static readonly DependencyProperty AngleRadiansProperty = DependencyProperty.Register("AngleRadians",
            typeof(double), typeof(TiltShiftTool), new PropertyMetadata(0.0, OnAngleRadiansPropertyChanged));

        public double AngleRadians
        {
            get => (double)GetValue(AngleRadiansProperty);
            set => SetValue(AngleRadiansProperty, value);
        }

        /// <summary>
        /// Half of the outer band's extra height, as a fraction of ActualHeight. With ActualHeight
        /// 400, CenterRegion 0.1 and GradientRegion 0.05, the inner element is 80 px and the outer
        /// 80 + 2*0.05*400 = 120 px.
        /// </summary>
        public static readonly DependencyProperty GradientRegionProperty = DependencyProperty.Register(
            nameof(GradientRegion),
            typeof(double), typeof(TiltShiftTool), new PropertyMetadata(OnGradientRegionPropertyChanged));

        public double GradientRegion
        {
            get => (double)GetValue(GradientRegionProperty);
            set => SetValue(GradientRegionProperty, value);
        }

        /// <summary>
        /// Half the inner element's height as a fraction of ActualHeight; 0.1 on a 400 px control
        /// gives an 80 px inner height.
        /// </summary>
        public static readonly DependencyProperty CenterRegionProperty =
            DependencyProperty.Register(nameof(CenterRegion),
                typeof(double), typeof(TiltShiftTool), new PropertyMetadata(OnCenterRegionPropertyChanged));

        public double CenterRegion
        {
            get => (double)GetValue(CenterRegionProperty);
            set => SetValue(CenterRegionProperty, value);
        }

        /// <summary>
        /// Executed with true for throttled previews while dragging and with false when a drag
        /// completes.
        /// </summary>
        public static DependencyProperty TiltShiftChangedCommandProperty = DependencyProperty.Register(
            nameof(TiltShiftChangedCommand),
            typeof(ICommand), typeof(TiltShiftTool));

        public ICommand TiltShiftChangedCommand
        {
            get => (ICommand)GetValue(TiltShiftChangedCommandProperty);
            set => SetValue(TiltShiftChangedCommandProperty, value);
        }

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle",
            typeof(double), typeof(TiltShiftTool), new PropertyMetadata(0.0));

        public double Angle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        /// <summary>
        /// Set to the same degree value as the shared rotation each time the angle is applied.
        /// </summary>
        public static readonly DependencyProperty RotationCursorAngleProperty = DependencyProperty.Register(
            nameof(RotationCursorAngle), typeof(double), typeof(TiltShiftTool), new PropertyMetadata(0.0));

        public double RotationCursorAngle
        {
            get => (double)GetValue(RotationCursorAngleProperty);
            set => SetValue(RotationCursorAngleProperty, value);
        }

        /// <summary>
        /// Sizing waits for Loaded because it needs ActualWidth and ActualHeight from layout.
        /// </summary>
        public TiltShiftTool()
        {
            InitializeComponent();

            SizeChanged += OnSizeChanged;
            Loaded += OnLoaded;
        }

        private static void IsControlInitializedPropertyChangedCallback(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is TiltShiftTool tiltShiftTool)
            {
                var point = tiltShiftTool.IsControlInitialized ? new Point(0.5, 0.5) : new Point(0.5, 0.0);
                tiltShiftTool.SetRenderTransformOrigin(point);
            }
        }

        private static void OnCenterPointPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is TiltShiftTool tiltShiftTool)
            {
                tiltShiftTool.InitCenterLocation();
            }
        }

        private static void OnAngleRadiansPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is TiltShiftTool tiltShiftTool)
            {
                tiltShiftTool.UpdateAngle();
            }
        }

        private static void OnGradientRegionPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is TiltShiftTool tiltShiftTool)
            {
                // The outer height is rebuilt from the new region before recentering, because
                // CenterElement positions elements by their Height and Width.
                tiltShiftTool.SetOuterControlHeight();
                tiltShiftTool.InitCenterLocation();
            }
        }

        private static void OnCenterRegionPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is TiltShiftTool tiltShiftTool)
            {
                tiltShiftTool.SetInnerControlHeight();
                tiltShiftTool.InitCenterLocation();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TiltShiftTool tiltShiftTool)
            {
                // Setting this first moves the render origin to the element middle, so the
                // transform built in InitControl rotates about the band center.
                tiltShiftTool.IsControlInitialized = true;
                tiltShiftTool.InitControl();
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout reports a PreviousSize of (0,0); skipping it avoids dividing by
            // zero. Each size is scaled by new over old, so a height change from 400 to 600
            // multiplies both heights by 1.5. InitCenterLocation then sets the width again to
            // twice the diagonal.
            if (e.PreviousSize != default(Size))
            {
                SetWidth(_controlActualWidth*(ActualWidth/e.PreviousSize.Width));
                SetInnerHeight(_controlActualHeight*(ActualHeight/e.PreviousSize.Height));
                SetOuterHeight(((FrameworkElement)controlOuter).ActualHeight*(ActualHeight/e.PreviousSize.Height));
                InitCenterLocation();
            }
        }

        private void MoveThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                SetHandClosedCursorForResizeThumb(fe, true);
            }
        }

        private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The thumb is rotated, so its drag delta is in the band's own axes; Move rotates it
            // into canvas directions.
            var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
            Move(dragDelta);
            ExecuteGradientChanged(true);
        }

        private void ResizeThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                SetHandClosedCursorForResizeThumb(fe, true);
            }

            InitTransform();
            // The proportion is captured at drag start so the ellipse measurement and the outer
            // width follow the band's shape at that moment.
            _aspectRatio = control.Width/control.Height;
        }

        private void ResizeThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                // A Tag reading "true" in any letter case marks the outer handle; a missing or
                // unparsable tag leaves false and resizes the inner element.
                bool.TryParse(fe.Tag as string, out var isOuterControl);
                Resize(isOuterControl);
                e.Handled = true;
                ExecuteGradientChanged(true);
            }
        }

        private void ResizeThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                SetHandClosedCursorForResizeThumb(fe, false);
            }
            
            ExecuteGradientChanged(false);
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

        private void MoveThumbOnMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                SetHandClosedCursorForResizeThumb(fe, false);
            }
        }

        private void ResizeThumbOnMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                SetHandClosedCursorForResizeThumb(fe, false);
            }
        }

        private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                SetHandClosedCursorForResizeThumb(fe, false);
            }
            
            ExecuteGradientChanged(false);
        }

        private void Move(Point dragDelta)
        {
            InitTransform();

            // Rotating the local delta by the band angle gives the canvas offset; at 90 degrees a
            // local move of (10, 0) becomes (0, 10).
            var locationAdd = _rotateTransform.Transform(dragDelta);
            var absoluteCenterLocationX = _centerAbslouteLocation.X + locationAdd.X;
            var absoluteCenterLocationY = _centerAbslouteLocation.Y + locationAdd.Y;

            // Clamps to the canvas and updates CenterPoint. Its callback recenters the elements
            // again, and the next call centers `control` and `controlOuter` once more.
            SetCenterLocationByAbsolute(new Point(absoluteCenterLocationX, absoluteCenterLocationY));
            SetAbslouteLocationByCenterLocation();
        }

        private void Resize(bool isOuterControl)
        {
            if (isOuterControl)
            {
                ResizeOuterControl();
            }
            else
            {
                ResizeInnerControl();
            }
        }

        private void ResizeOuterControl()
        {
            // Both the mouse position and the center are mapped through the inverse rotation, so
            // the distance is measured as if the band were not rotated.
            var current = _rotateTransform.Inverse.Transform(Mouse.GetPosition(canvas));
            var distance = GetEllipseHeight(_rotateTransform.Inverse.Transform(_centerAbslouteLocation), current, _aspectRatio);

            // Steps that would bring the outer edge within MinControlHeight of the inner height
            // are ignored, leaving the previous size.
            if (distance > _controlHeight + MinControlHeight)
            {
                SetOuterControlHeight(distance);
                SetAbslouteLocationByCenterLocation();
            }
        }

        private void ResizeInnerControl()
        {
            var current = _rotateTransform.Inverse.Transform(Mouse.GetPosition(canvas));
            var distance = GetEllipseHeight(_rotateTransform.Inverse.Transform(_centerAbslouteLocation), current, _aspectRatio);

            // The inner height must stay between 20 px and 20 px below the outer height; steps
            // outside that range are dropped.
            if ((distance > MinControlHeight) && (distance < controlOuter.Height - MinControlHeight))
            {
                SetInnerControlHeight(distance);
                SetAbslouteLocationByCenterLocation();
            }
        }

        private void Rotate()
        {
            // AngleBetween gives a signed angle in degrees between -180 and 180, which is rounded
            // to whole degrees. For example, a start of 170 plus a 20-degree drag gives 190, which
            // is normalized to -170.
            var currentDragVector = System.Windows.Point.Subtract(Mouse.GetPosition(canvas), _centerTransformPoint);
            var angleBetween = Vector.AngleBetween(_startVector, currentDragVector);
            
            var angleRounded = Math.Round(angleBetween, 0);
            var startAngle = _startAngle + angleRounded;
            var angle = GetNormalizedAngle(startAngle);

            SetAngle(angle);
        }

        /// <summary>
        /// Folds a sum of start angle and drag delta back into -180..180. For example, 190 becomes
        /// 370 % 360 - 180 = -170, -190 becomes -370 % 360 + 180 = 170, and 360 becomes 0.
        /// </summary>
        private static double GetNormalizedAngle(double angle)
        {
            var normAngle = angle;
            
            if (angle > 180)
            {
                normAngle = (angle + 180) % 360 - 180;
            }
            else if (angle < -180)
            {
                normAngle = (angle - 180) % 360 + 180;
            }

            return normAngle;
        }

        private void InitControl()
        {
            // Replacing the timer lets a repeated Loaded start from a new timer.
            InitTimer();

            // Width comes before heights because InitHeight derives the aspect ratio from the
            // width. The center is placed after the sizes because CenterElement uses them.
            InitializeLinearControlWidth();
            InitHeight();
            SetCenterAbslouteLocation(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
            SetAbslouteLocationByCenterLocation();

            // Clearing the field makes InitTransform build a new rotation and assign it to all
            // three elements.
            _rotateTransform = null;
            InitTransform();
            var angleRadians = AngleRadians;
            // The stored angle is applied to the transform without writing AngleRadians back.
            InitAngle(angleRadians);
        }

        private void InitTimer()
        {
            if (_previewUpdateTimer != null)
            {
                _previewUpdateTimer.Stop();
                _previewUpdateTimer = null;
            }

            // This constructor overload starts the timer, so its first tick only stops it again
            // unless a preview is pending.
            _previewUpdateTimer = new DispatcherTimer(UITimingConsts.GradientToolPreviewUpdate,
                DispatcherPriority.Normal,
                (s, e) => { PreviewGradient(); }, Dispatcher);
        }

        private void InitCenterLocation()
        {
            InitializeLinearControlWidth();
            
            SetCenterLocationByRelative(CenterPoint);
            SetAbslouteLocationByCenterLocation();
        }

        private void InitializeLinearControlWidth()
        {
            // Twice the canvas diagonal makes the band span the whole canvas at any angle and
            // center; a 300x400 canvas gives a diagonal of 500 and a width of 1000.
            var maxDistance = GetHypotenuse(ActualWidth, ActualHeight);
            SetWidth(maxDistance*2);
            SetMaxHeight(maxDistance*2);
        }

        private void RotateDragStarted(bool isInitial = false)
        {
            _startAngle = AngleHelper.RadiansToDegrees(AngleRadians);

            // The pivot is the origin fraction of the element size in local coordinates;
            // TranslatePoint maps it to the canvas with the render transform applied.
            var center = new Point(_controlWidth * _renderTransformOrigin.X, _controlHeight * _renderTransformOrigin.Y);
            _centerTransformPoint = control.TranslatePoint(center, canvas);

            var point1 = isInitial ? _startPoint : _centerTransformPoint;
            var point2 = isInitial ? new Point(_startPoint.X, _startPoint.Y + 1) : Mouse.GetPosition(canvas);

            _startVector = System.Windows.Point.Subtract(point2, point1);

            InitTransform();
        }

        private void InitTransform()
        {
            // The origin is re-read each time because IsControlInitialized can change it.
            _renderTransformOrigin = control.RenderTransformOrigin;

            if (_rotateTransform == null)
            {
                _rotateTransform = GetRotateTransform();
            }
        }

        private RotateTransform GetRotateTransform()
        {
            if (_rotateTransform == null)
            {
                _rotateTransform = new RotateTransform(0.0);

                control.RenderTransform = _rotateTransform;
                moveThumb.RenderTransform = _rotateTransform;
                controlOuter.RenderTransform = _rotateTransform;
            }

            return _rotateTransform;
        }

        private void SetCenterLocationByAbsolute(Point absoluteCenterLocation)
        {
            // Clamps each coordinate to the canvas: an x of -10 becomes 0, and an x past
            // ActualWidth becomes ActualWidth.
            var x = absoluteCenterLocation.X < 0 ? 0 :
                (absoluteCenterLocation.X > ActualWidth) ? ActualWidth : absoluteCenterLocation.X;
            var y = absoluteCenterLocation.Y < 0 ? 0 :
                (absoluteCenterLocation.Y > ActualHeight) ? ActualHeight : absoluteCenterLocation.Y;

            SetCenterAbslouteLocation(x, y);

            // Setting CenterPoint fires its callback, which runs InitCenterLocation with the
            // clamped relative value.
            CenterPoint = new Point(_centerAbslouteLocation.X / ActualWidth, _centerAbslouteLocation.Y / ActualHeight);
        }

        private void SetCenterAbslouteLocation(double x, double y)
        {
            _centerAbslouteLocation = new Point(x, y);

            // Only `moveThumb` and `controlOuter` are centered here, so callers follow with
            // SetAbslouteLocationByCenterLocation to place `control`.
            CenterElement(moveThumb, _centerAbslouteLocation);
            CenterElement(controlOuter, _centerAbslouteLocation);
        }

        private void SetCenterLocationByRelative(Point relativeCenterLocation)
        {
            var x = relativeCenterLocation.X < 0 ? 0 :
                (relativeCenterLocation.X > 1) ? 1 : relativeCenterLocation.X;
            var y = relativeCenterLocation.Y < 0 ? 0 :
                (relativeCenterLocation.Y > 1) ? 1 : relativeCenterLocation.Y;

            CenterPoint = new Point(x, y);

            SetCenterAbslouteLocation(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
        }

        private void SetAbslouteLocationByCenterLocation()
        {
            CenterElement(control, _centerAbslouteLocation);
            CenterElement(controlOuter, _centerAbslouteLocation);
        }

        private static void SetHandClosedCursorForResizeThumb(FrameworkElement fe, bool isMouseDown)
        {
            var cursorHelper = CursorHelper.Instance;
            fe.Cursor = isMouseDown ? cursorHelper.HandClosed : cursorHelper.HandOpen;
        }

        private static void CenterElement(FrameworkElement element, Point center)
        {
            // Positions use the assigned Height and Width, not the laid-out size. Center (100, 50)
            // with a 40x20 element gives top 40 and left 80.
            Canvas.SetTop(element, center.Y - (element.Height/2));
            Canvas.SetLeft(element, center.X - (element.Width/2));
        }

        private void SetMaxHeight(double maxHeight)
        {
            control.MaxHeight = maxHeight;
        }

        private void SetInnerHeight(double heightInner)
        {
            control.Height = heightInner;
            _aspectRatio = control.Width/control.Height;
        }
        
        private void SetOuterHeight(double height)
        {
            controlOuter.Height = height;
        }

        private void InitHeight()
        {
            // With a CenterRegion of 0.1, a GradientRegion of 0.05 and an ActualHeight of 400,
            // this sets inner 80 and outer 120.
            control.Height = CenterRegion*2*ActualHeight;
            controlOuter.Height = (GradientRegion + CenterRegion)*2*ActualHeight;
            _aspectRatio = control.Width/control.Height;
        }
        
        private void SetWidth(double widthInner)
        {
            control.Width = widthInner;
            controlOuter.Width = widthInner;
            _aspectRatio = control.Width/control.Height;
        }
        
        private void SetOuterControlHeight(double height)
        {
            controlOuter.Height = height;
            // The outer width follows the height at the captured proportion. Setting both regions
            // then fires their callbacks, which rebuild the heights from the regions and recenter;
            // outer 120 and inner 80 on 400 px give 0.05 and 0.1.
            controlOuter.Width = controlOuter.Height*_aspectRatio;
            GradientRegion = (controlOuter.Height - control.Height)/2/ActualHeight;
            CenterRegion = (control.Height)/2/ActualHeight; 
        }

        private void SetInnerControlHeight(double height)
        {
            control.Height = height;
            // The inner width is matched to the outer width so both bands stay equally long.
            control.Width = controlOuter.Width;
            GradientRegion = (controlOuter.Height - control.Height)/2/ActualHeight;
            CenterRegion = (control.Height)/2/ActualHeight;
        }

        private void SetInnerControlHeight()
        {
            // The null check covers region callbacks that arrive before the named elements exist.
            if (control != null)
            {
                control.Height = CenterRegion*2*ActualHeight;
            }
        }

        private void SetOuterControlHeight()
        {
            if (control != null)
            {
                // The outer height is derived from the current inner height, so the inner height
                // must already reflect CenterRegion.
                controlOuter.Height = control.Height + GradientRegion*2*ActualHeight;

            }
        }

        private void UpdateAngle()
        {
            // Before InitControl there is no transform; the angle is then applied by InitAngle
            // during setup.
            if (_rotateTransform != null && control != null)
            {
                RotationCursorAngle = _rotateTransform.Angle = AngleHelper.RadiansToDegrees(AngleRadians);
                control.InvalidateMeasure();
            }
        }

        private void SetAngle(double angle)
        {
            // Writing AngleRadians fires UpdateAngle, which applies the same degree value to the
            // transform again.
            RotationCursorAngle = _rotateTransform.Angle = angle;
            UpdateAngleRadians();
            
            control.InvalidateMeasure();
        }
        
        private void InitAngle(double angleRadians)
        {
            RotationCursorAngle = _rotateTransform.Angle = AngleHelper.RadiansToDegrees(angleRadians);
            
            control.InvalidateMeasure();
        }

        private void SetRenderTransformOrigin(Point point)
        {
            _renderTransformOrigin = point;
            control.RenderTransformOrigin = point;
            // `moveThumb` shares the transform but keeps its own origin.
            controlOuter.RenderTransformOrigin = point;
        }

        private static double GetHypotenuse(double cathetus1, double cathetus2)
        {
            return Math.Sqrt(cathetus1*cathetus1 + cathetus2*cathetus2);
        }
        
        private static double GetEllipseHeight(Point center, Point current, double aspectRatio)
        {
            return (2/aspectRatio)*Math.Sqrt(Math.Pow(current.X - center.X, 2) +
                                             Math.Pow(current.Y - center.Y, 2)*Math.Pow(aspectRatio, 2));
        }

        private void UpdateAngleRadians()
        {
            var angle = _rotateTransform.Angle;

            AngleRadians = AngleHelper.DegreesToRadians(angle);
        }

        private void ExecuteGradientChanged(bool isPreview)
        {
            // Drag steps only mark a preview as pending and start the timer, while completion
            // cancels any pending preview and sends the final update at once.
            if (isPreview)
            {
                _isPreviewUpdateNeeded = true;
                _previewUpdateTimer?.Start();
            }
            else
            {
                _isPreviewUpdateNeeded = false;
                _previewUpdateTimer?.Stop();
                TiltShiftChangedCommand?.Execute(isPreview);
            }
        }

        private void PreviewGradient()
        {
            if (_isPreviewUpdateNeeded)
            {
                // A pending preview is sent as one command call, and the timer is stopped either
                // way until the next drag step starts it.
                TiltShiftChangedCommand?.Execute(true);
            }

            _previewUpdateTimer.Stop();
        }
    }
}
