/*
 * Lets the user place a rotated band on a canvas. The band is an inner element, `control`, with a
 * move thumb on its center. The user drags it vertically, resizes it from edge or corner thumbs,
 * and rotates it within ±22.5 degrees. Each manipulation writes Canvas position and size for that
 * element, then republishes the state as dependency properties: CenterPoint as a fraction of the
 * host size, Blend as half the element height over the host height, and AngleRadians from the
 * RotateTransform shared with the move thumb. On load, IsControlInitialized centers the
 * render-transform origin before InitControl rebuilds the geometry from those properties. During
 * drags, ExecuteGradientChanged arms a DispatcherTimer whose tick runs GradientChangedCommand with
 * true; finishing a drag runs it once with false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Cursors.Helpers;
using Common.UI.Consts;
using Common.UI.Helpers;

namespace Common.UI.Controls;

public partial class HorizonTool
{
    #region Fields

    /// <summary>
    /// Rotate clamps its rounded target angle, in degrees, into this range before applying it.
    /// </summary>
    private const double MaxAngle = 22.5;
    private const double MinAngle = -22.5;

    /// <summary>
    /// Set to 2.3 by InitControl. ResizeCorner divides the measured ellipse height by it when an
    /// outer corner thumb is dragged.
    /// </summary>
    private double _controlOuterToInnerRatio;
    /// <summary>
    /// Center of the band in the host's pixel coordinates, the point both the element and the move
    /// thumb are centered on. CenterPoint holds the same point as fractions of ActualWidth and
    /// ActualHeight.
    /// </summary>
    private Point _centerAbslouteLocation;
    private double _initAngle;
    /// <summary>
    /// Cached copy of control.RenderTransformOrigin in relative 0..1 units. The resize math and
    /// RotateDragStarted scale it by the element size to find the pivot.
    /// </summary>
    private Point _renderTransformOrigin;
    /// <summary>
    /// Rotation pivot in canvas coordinates, captured when a rotate drag starts.
    /// </summary>
    private Point _centerTransformPoint;
    private Point _startPoint;
    /// <summary>
    /// Vector from the pivot to the mouse at the start of a rotate drag; Rotate measures the swept
    /// angle against it.
    /// </summary>
    private Vector _startVector;
    /// <summary>
    /// Single transform instance shared by the element and the move thumb, created lazily by
    /// GetRotateTransform. Its Angle in degrees is the value that SetAngle and UpdateAngleRadians
    /// treat as the current rotation.
    /// </summary>
    private RotateTransform _rotateTransform;
    /// <summary>
    /// Toggled when a horizontal resize drags the width past zero and the band is flipped by 180
    /// degrees.
    /// </summary>
    private bool _isInverted;
    /// <summary>
    /// Raised by every preview request and cleared by the final one, so a timer tick that fires
    /// after a drag has finished sends nothing.
    /// </summary>
    private bool _isPreviewUpdateNeeded;
    private DispatcherTimer _previewUpdateTimer;
    /// <summary>
    /// Width over Height, recomputed by every size setter. Inner corner resizes use it to scale
    /// width along with height.
    /// </summary>
    private double _aspectRatio;
    private bool _isResized;
    /// <summary>
    /// Rotation in degrees at the start of a rotate drag; Rotate adds the swept angle to it.
    /// </summary>
    private double _startAngle;

    /// <summary>
    /// Shortcuts to the inner element's canvas position and size. The Actual values come from the
    /// last layout pass, while Height and Width are the requested values that the setters below
    /// write.
    /// </summary>
    private double _controlTop => Canvas.GetTop(control);

    private double _controlLeft => Canvas.GetLeft(control);

    private double _controlActualHeight => control.ActualHeight;

    private double _controlActualWidth => control.ActualWidth;

    private double _controlHeight => control.Height;

    private double _controlWidth => control.Width;

    private double _controlMinHeight => control.MinHeight;

    private double _controlMinWidth => control.MinWidth;

    #endregion

    #region Dependency properties

    /// <summary>
    /// Changing this switches the render-transform origin between the element's middle (true) and
    /// its top-center (false).
    /// </summary>
    public static readonly DependencyProperty IsControlInitializedProperty = DependencyProperty.Register(
        "IsControlInitialized", typeof(bool), typeof(HorizonTool), new PropertyMetadata(false, IsControlInitializedPropertyChangedCallback));

    public bool IsControlInitialized
    {
        get => (bool)GetValue(IsControlInitializedProperty);

        set => SetValue(IsControlInitializedProperty, value);
    }

    /// <summary>
    /// The change callback calls InitControl on every change, but InitControl only does work while
    /// this is false. Setting it to false therefore rebuilds the geometry from CenterPoint, Blend
    /// and AngleRadians.
    /// </summary>
    public static readonly DependencyProperty IsPositionInitializedProperty = DependencyProperty.Register(
        "IsPositionInitialized", typeof(bool), typeof(HorizonTool), new PropertyMetadata(false, IsPositionInitializedPropertyChangedCallback));

    public bool IsPositionInitialized
    {
        get => (bool)GetValue(IsPositionInitializedProperty);

        set => SetValue(IsPositionInitializedProperty, value);
    }

    /// <summary>
    /// Written by this control as fractions of the host's ActualWidth and ActualHeight. For
    /// example, (0.5, 0.25) in an 800×600 host places the center at (400, 150).
    /// </summary>
    public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register(
        "CenterPoint", typeof(Point), typeof(HorizonTool), new PropertyMetadata());

    public Point CenterPoint
    {
        get => (Point)GetValue(CenterPointProperty);

        set => SetValue(CenterPointProperty, value);
    }

    /// <summary>
    /// Mirrored from the transform's degree angle by UpdateAngleRadians after every SetAngle.
    /// InitControl reads it to restore the rotation.
    /// </summary>
    public static readonly DependencyProperty AngleRadiansProperty = DependencyProperty.Register(
        "AngleRadians", typeof(double), typeof(HorizonTool), new PropertyMetadata(0.0));

    public double AngleRadians
    {
        get => (double)GetValue(AngleRadiansProperty);

        set => SetValue(AngleRadiansProperty, value);
    }

    /// <summary>
    /// Half the element height divided by the host height: an element 120 high in a 600-high host
    /// gives 0.1. InitHeight reverses this, since 0.1 × 2 × 600 = 120.
    /// </summary>
    public static readonly DependencyProperty BlendProperty = DependencyProperty.Register(
        "Blend", typeof(double), typeof(HorizonTool), new PropertyMetadata());

    public double Blend
    {
        get => (double)GetValue(BlendProperty);

        set => SetValue(BlendProperty, value);
    }

    /// <summary>
    /// Refreshed from the element's RenderSize after each size change. RenderSize reflects the last
    /// layout, so the value can lag the Height and Width just assigned.
    /// </summary>
    public static readonly DependencyProperty InnerControlSizeProperty = DependencyProperty.Register(
        "InnerControlSize", typeof(Size), typeof(HorizonTool), new PropertyMetadata(default(Size)));

    public Size InnerControlSize
    {
        get => (Size)GetValue(InnerControlSizeProperty);

        set => SetValue(InnerControlSizeProperty, value);
    }

    public static readonly DependencyProperty OuterControlSizeProperty = DependencyProperty.Register(
        "OuterControlSize", typeof(Size), typeof(HorizonTool), new PropertyMetadata(default(Size)));

    public Size OuterControlSize
    {
        get => (Size)GetValue(OuterControlSizeProperty);

        set => SetValue(OuterControlSizeProperty, value);
    }

    public static readonly DependencyProperty ScreenImageSizeProperty = DependencyProperty.Register(
        "ScreenImageSize", typeof(Size), typeof(HorizonTool), new PropertyMetadata(default(Size)));

    public Size ScreenImageSize
    {
        get => (Size)GetValue(ScreenImageSizeProperty);

        set => SetValue(ScreenImageSizeProperty, value);
    }

    /// <summary>
    /// Executed with a bool parameter: true for preview updates from the timer, false for the final
    /// update when a drag completes.
    /// </summary>
    public static DependencyProperty GradientChangedCommandProperty = DependencyProperty.Register(
        "GradientChangedCommand", typeof(ICommand), typeof(HorizonTool), new PropertyMetadata());

    public ICommand GradientChangedCommand
    {
        get => (ICommand)GetValue(GradientChangedCommandProperty);

        set => SetValue(GradientChangedCommandProperty, value);
    }

    public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
        "Angle", typeof(double), typeof(HorizonTool), new PropertyMetadata(0.0));

    public double Angle
    {
        get => (double)GetValue(AngleProperty);

        set => SetValue(AngleProperty, value);
    }

    /// <summary>
    /// Kept equal to the transform's angle in degrees by SetAngle and InitAngle.
    /// </summary>
    public static readonly DependencyProperty RotationCursorAngleProperty = DependencyProperty.Register(
        "RotationCursorAngle", typeof(double), typeof(HorizonTool), new PropertyMetadata(0.0));

    public double RotationCursorAngle
    {
        get => (double)GetValue(RotationCursorAngleProperty);

        set => SetValue(RotationCursorAngleProperty, value);
    }

    public static readonly DependencyProperty MoveThumbDiameterProperty = DependencyProperty.Register(
        "MoveThumbDiameter", typeof(int), typeof(HorizonTool), new PropertyMetadata(20));

    public int MoveThumbDiameter
    {
        get => (int)GetValue(MoveThumbDiameterProperty);

        set => SetValue(MoveThumbDiameterProperty, value);
    }

    public static readonly DependencyProperty MoveThumbStrokeThicknessProperty = DependencyProperty.Register(
        "MoveThumbStrokeThickness", typeof(int), typeof(HorizonTool), new PropertyMetadata(3));

    public int MoveThumbStrokeThickness
    {
        get => (int)GetValue(MoveThumbStrokeThicknessProperty);

        set => SetValue(MoveThumbStrokeThicknessProperty, value);
    }

    #endregion

    #region Constructor

    /// <summary>
    /// SizeChanged rescales the band when the host is resized; Loaded performs the first geometry
    /// setup.
    /// </summary>
    public HorizonTool()
    {
        InitializeComponent();
        SizeChanged += OnSizeChanged;
        Loaded += OnLoaded;
    }

    #endregion

    #region Setters

    private static void IsControlInitializedPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not HorizonTool control)
        {
            return;
        }

        // A centered origin makes rotation pivot about the band's middle; the uninitialized state
        // pivots about the top edge's center.
        var renderTransformOrigin = control.IsControlInitialized ? new Point(0.5, 0.5) : new Point(0.5, 0);
        control.SetRenderTransformOrigin(renderTransformOrigin);

        if (!control.IsControlInitialized)
        {
            {
                // If this was true, the change fires IsPositionInitialized's callback, and
                // InitControl rebuilds the geometry immediately with the top-center origin.
                control.IsPositionInitialized = false;
            }
        }
    }

    private static void IsPositionInitializedPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        => (sender as HorizonTool)?.InitControl();

    #endregion

    #region UI events handling

    /// <summary>
    /// The order matters. Setting IsControlInitialized first centers the origin before InitControl
    /// computes positions. InitControl then runs while IsPositionInitialized is still false on a
    /// first load. Setting it to true afterwards fires a callback whose InitControl call returns at
    /// once. On a later Loaded, when it is already true, the existing geometry is kept.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is not HorizonTool control)
        {
            return;
        }

        control._isResized = false;

        control.IsControlInitialized = true;
        control.InitControl();
        control.IsPositionInitialized = true;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The first layout reports a zero previous size. Returning here also avoids dividing by
        // zero below.
        if (e.PreviousSize == default(Size))
        {
            return;
        }

        // Scales the element by the host's size ratio: a host going from 800 to 1000 wide scales
        // by 1.25. InitCenterLocation then resets the width to twice the host diagonal and
        // re-places the element around the stored relative CenterPoint.
        SetWidth(_controlActualWidth * (ActualWidth / e.PreviousSize.Width));
        SetHeight(_controlActualHeight * (ActualHeight / e.PreviousSize.Height));
        InitCenterLocation();
    }

    private void MoveThumbOnDragStarted(object sender, DragStartedEventArgs e)
    {
        if (sender is FrameworkElement moveThumb)
        {
            // Closed hand while the thumb is held; MouseEnter and DragCompleted restore the open
            // hand.
            SetHandClosedCursorForResizeThumb(moveThumb, true);
        }
    }

    private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
    {
        var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);

        Move(dragDelta);
        // Intermediate moves only request a throttled preview; ThumbOnDragCompleted sends the
        // final update.
        ExecuteGradientChanged(true);
    }

    private void ResizeThumbOnDragStarted(object sender, DragStartedEventArgs e)
    {
        if (sender is FrameworkElement resizer)
        {
            SetHandClosedCursorForResizeThumb(resizer, true);
        }

        // Refreshes the cached origin and ensures the shared transform exists before any resize
        // math reads them.
        InitTransform();
    }

    private void ResizeThumbOnDragDelta(object sender, DragDeltaEventArgs e)
    {
        if (sender is not FrameworkElement resizer)
        {
            return;
        }

        // Only the vertical drag change is forwarded from the event; the horizontal component
        // passed on is the constant 0.5.
        var dragDelta = new Point(.5, e.VerticalChange);

        // A Tag of false marks an outer resizer. Any other Tag, including none, is treated as
        // inner.
        var isInner = resizer.Tag is not false;
        Resize(dragDelta, resizer.HorizontalAlignment, resizer.VerticalAlignment, isInner);
        // Marking the event handled keeps it from bubbling to parent handlers.
        e.Handled = true;
        ExecuteGradientChanged(true);
    }

    private void ResizeThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
    {
        if (sender is FrameworkElement resizer)
        {
            SetHandClosedCursorForResizeThumb(resizer, false);
        }

        ExecuteGradientChanged(false);
    }

    /// <summary>
    /// Captures the starting angle, the pivot and the start vector that each following Rotate call
    /// measures against.
    /// </summary>
    private void RotateThumbOnDragStarted(object sender, DragStartedEventArgs e) => RotateDragStarted();

    private void RotateThumbOnDragDelta(object sender, DragDeltaEventArgs e)
    {
        Rotate();
        ExecuteGradientChanged(true);
    }

    /// <summary>
    /// Entering a thumb resets its cursor to the open hand, even if a closed hand was left from an
    /// earlier drag.
    /// </summary>
    private void MoveThumbOnMouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is FrameworkElement moveThumb)
        {
            SetHandClosedCursorForResizeThumb(moveThumb, false);
        }
    }

    private void ResizeThumbOnMouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is FrameworkElement resizer)
        {
            SetHandClosedCursorForResizeThumb(resizer, false);
        }
    }

    private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
    {
        if (sender is FrameworkElement resizedThumb)
        {
            SetHandClosedCursorForResizeThumb(resizedThumb, false);
        }

        ExecuteGradientChanged(false);
    }

    #endregion

    #region Manipulations

    private void Move(Point dragDelta)
    {
        // Ensures the shared transform exists, since Move can be the first manipulation.
        InitTransform();

        // Rotates the screen delta by the current angle, and only the resulting Y is used, while
        // the center's X is kept. At 0 degrees a drag of (10, 0) moves nothing; at 20 degrees it
        // moves the center down by 10·sin 20° ≈ 3.4.
        var transformedDragDelta = _rotateTransform.Transform(dragDelta);

        var newCenterLocationXinner = _centerAbslouteLocation.X;
        var newCenterLocationYinner = _centerAbslouteLocation.Y + transformedDragDelta.Y;

        // The center is clamped to the host bounds, then the element is re-centered on it.
        SetCenterLocationByAbsolute(new Point(newCenterLocationXinner, newCenterLocationYinner));
        SetAbslouteLocationByCenterLocation();
    }

    /// <summary>
    /// Sets the height to the distance from _startPoint to the mouse, but never below MinHeight,
    /// and centers the band halfway between the two points.
    /// </summary>
    private void ResizeInitial()
    {
        var currentPosition = Mouse.GetPosition(canvas);

        var diagonal = Point.Subtract(currentPosition, _startPoint);
        var newHeight = Math.Max(diagonal.Length, _controlMinHeight);
        SetHeight(newHeight);

        var centerLocationAbsolute = PointsHelper.GetMiddlePoint(_startPoint, currentPosition);
        SetCenterLocationByAbsolute(centerLocationAbsolute);
    }

    private void Resize(Point dragDelta, HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment, bool isInner = true)
    {
        // Corner thumbs resize proportionally and stop there. Edge thumbs fall through to both
        // helpers below, each of which ignores alignments it does not handle.
        if (IsCorner(resizerHorizontalAlignment, resizerVerticalAlignment))
        {
            ResizeCorner(isInner);
            return;
        }

        ResizeVertical(dragDelta, resizerVerticalAlignment);
        ResizeHorizontal(dragDelta, resizerHorizontalAlignment);
    }

    private void ResizeCorner(bool isInner)
    {
        // Both points are mapped back through the inverse rotation, so the ellipse test below
        // works in the unrotated frame of the element.
        var mousePositionInInitCS = _rotateTransform.Inverse.Transform(Mouse.GetPosition(canvas));
        var centerInInitCS = _rotateTransform.Inverse.Transform(_centerAbslouteLocation);
        var newControlHeight = GetEllipseHeight(centerInInitCS, mousePositionInInitCS, _aspectRatio);
        // An outer corner measures the outer outline, so dividing by the outer-to-inner ratio
        // gives the height the inner element should take.
        var updatedHeightInner = isInner
            ? newControlHeight
            : newControlHeight / _controlOuterToInnerRatio;

        // The resize is applied only when an outer drag exceeds the current Height by more than
        // 12, or an inner drag stays at least 12 above MinHeight. Anything else is ignored.
        if (!((!isInner && newControlHeight > _controlHeight + 12)
              || (isInner && updatedHeightInner >= _controlMinHeight + 12)))
        {
            return;
        }

        // With an outer resizer this only refreshes the reported sizes, but the element is still
        // re-centered.
        SetHeightByDragCorner(updatedHeightInner, isInner);
        SetAbslouteLocationByCenterLocation();
    }

    private void ResizeVertical(Point dragDelta, VerticalAlignment resizerVerticalAlignment)
    {
        // Only top and bottom resizers change the height here.
        if (resizerVerticalAlignment is not VerticalAlignment.Top and not VerticalAlignment.Bottom)
        {
            return;
        }

        var angle = AngleRadians;

        var sign = 1;
        // A bottom resizer inverts the sign, so dragging it down grows the band the same way
        // dragging the top thumb up does.
        var directionCoef = resizerVerticalAlignment == VerticalAlignment.Bottom ? -1 : 1;
        // Caps the shrink at the height available above MinHeight.
        var topDelta = sign * Math.Min(directionCoef * dragDelta.Y, _controlActualHeight - _controlMinHeight);

        // Scales the drag by the origin's Y and the cosine of the angle, halved. With origin 0.5,
        // angle 0 and a 20-pixel drag of the top thumb downward, this gives 5: the top moves down
        // 5 and the height shrinks by 10.
        var heightDSequare = _renderTransformOrigin.Y * topDelta * Math.Cos(-angle) / 2;

        var top = _controlTop + heightDSequare;
        var bottom = _controlActualHeight - heightDSequare;

        SetVerticalLocation(top, bottom);
        var newHeight = Math.Max(_controlHeight - heightDSequare * 2, _controlMinHeight);
        SetHeight(newHeight);

        // Recomputes and clamps CenterPoint from the new top and height.
        SetCenterLocationByAbsoluteLocation();
    }

    private void ResizeHorizontal(Point dragDelta, HorizontalAlignment resizerHorizontalAlignment)
    {
        switch (resizerHorizontalAlignment)
        {
            case HorizontalAlignment.Left:
            case HorizontalAlignment.Right:
            {
                var angle = AngleRadians;
                var sign = 1;
                var directionCoef = resizerHorizontalAlignment == HorizontalAlignment.Right ? -1 : 1;
                // Right resizers invert the drag. The shrink is capped at ActualWidth minus
                // MinWidth.
                var leftDelta = sign * Math.Min(directionCoef * dragDelta.X, _controlActualWidth - _controlMinWidth);

                // Compensates for the rotation about the origin when the width changes. At angle 0
                // both terms vanish, so only the left-edge branch below moves Left.
                var newTop = _controlTop - _renderTransformOrigin.X * leftDelta * Math.Sin(angle);
                var newLeft = _controlLeft + _renderTransformOrigin.X * leftDelta * (1 - Math.Cos(angle));
                // A left resizer also shifts the box by the full delta along the band's direction.
                // At angle 0, dragging it 10 right moves Left by 10, and the width below shrinks
                // by 10.
                if (resizerHorizontalAlignment == HorizontalAlignment.Left)
                {
                    newTop += leftDelta * Math.Sin(angle);
                    newLeft += leftDelta * Math.Cos(angle);
                }
                SetLocation(newLeft, newTop);

                // When the drag would take the width below zero, the band is flipped by 180
                // degrees and the inverted flag is toggled.
                if (_controlWidth - directionCoef * dragDelta.X * sign < 0)
                {
                    _isInverted = !_isInverted;
                    SetAngle((_rotateTransform.Angle + 180.0) % 360);
                }

                var newWidth = Math.Max(_controlWidth - leftDelta, _controlMinWidth);
                SetWidth(newWidth);
                SetCenterLocationByAbsoluteLocation();
                break;
            }
        }
    }

    private void Rotate()
    {
        var position = Mouse.GetPosition(canvas);

        var currentPoint = Point.Subtract(position, _centerTransformPoint);
        // Vector.AngleBetween returns the signed sweep in degrees from the start vector to the
        // current pivot-to-mouse vector.
        var newAngle = Vector.AngleBetween(_startVector, currentPoint);

        // Snaps to whole degrees. A start of 10 with a sweep of 17.6 gives 28, which the clamps
        // below reduce to 22.5.
        var desiredAngle = _startAngle + Math.Round(newAngle, 0);

        if (desiredAngle > MaxAngle)
        {
            desiredAngle = MaxAngle;
        }

        if (desiredAngle < MinAngle)
        {
            desiredAngle = MinAngle;
        }

        // After the ±22.5 clamp the value is already inside ±180, so normalization leaves it
        // unchanged here.
        var normalizedDesiredAngle = GetNormalizedAngle(desiredAngle);

        SetAngle(normalizedDesiredAngle);
    }

    /// <summary>
    /// Folds angles beyond ±180 back into range: 190 becomes 10 − 180 = −170, and −190 becomes −10
    /// + 180 = 170.
    /// </summary>
    private double GetNormalizedAngle(double angle)
    {
        var normalizedAngle = angle;

        if (angle > 180)
        {
            normalizedAngle = (angle % 180) - 180;
        }
        else if (angle < -180)
        {
            normalizedAngle = (angle % 180) + 180;
        }

        return normalizedAngle;
    }

    #endregion

    #region Initializers

    /// <summary>
    /// Rebuilds everything from the dependency properties in this order: timer, width from the host
    /// diagonal, height from Blend (which needs that width for the aspect ratio), center from
    /// CenterPoint, element placement, a fresh transform, and then the stored angle.
    /// </summary>
    private void InitControl()
    {
        if (IsPositionInitialized)
        {
            return;
        }

        InitTimer();

        _isInverted = false;
        _controlOuterToInnerRatio = 2.3;

        InitializeLinearControlWidth();
        InitHeight(Blend);

        SetCenterAbslouteLocation(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
        SetAbslouteLocationByCenterLocation();

        // Discarding the transform forces GetRotateTransform to create a new one at 0 degrees and
        // attach it to both elements before InitAngle sets its angle.
        _rotateTransform = null;
        InitTransform();

        var angleRadians = AngleRadians;
        InitAngle(angleRadians);
    }

    private void InitTimer()
    {
        {
            // Stops and drops any earlier timer, so repeated initialization does not leave a
            // second timer ticking.
            if (_previewUpdateTimer != null)
            {
                _previewUpdateTimer.Stop();
                _previewUpdateTimer = null;
            }

            _previewUpdateTimer = new DispatcherTimer(
                UITimingConsts.GradientToolPreviewUpdate,
                DispatcherPriority.Normal,
                (s, e) =>
                {
                    PreviewGradient();
                },
                Dispatcher);
        }
    }

    private void InitCenterLocation()
    {
        // The width is reset to twice the host diagonal before the center is re-derived from the
        // relative CenterPoint.
        InitializeLinearControlWidth();

        SetCenterLocationByRelative(CenterPoint);
        SetAbslouteLocationByCenterLocation();
    }

    /// <summary>
    /// Twice the diagonal makes each half of the band at least as long as the distance from any
    /// center in the host to its farthest corner, so the band reaches across the host at any
    /// rotation. A host of 800×600 has a diagonal of 1000, giving a width of 2000.
    /// </summary>
    private void InitializeLinearControlWidth()
    {
        var hypotenuse = GetHypotenuse(ActualWidth, ActualHeight);

        SetWidth(hypotenuse * 2);
        SetMaxHeight(hypotenuse * 2);
    }

    /// <summary>
    /// The isInitial path uses _startPoint and a one-pixel downward vector instead of the pivot and
    /// the mouse.
    /// </summary>
    private void RotateDragStarted(bool isInitial = false)
    {
        var startAngleRadians = AngleRadians;
        _startAngle = AngleHelper.RadiansToDegrees(startAngleRadians);

        // The origin in element-local pixels, translated to canvas coordinates. Rotating about
        // this point leaves it fixed.
        var relativeTransformOrigin = new Point(_controlWidth * _renderTransformOrigin.X, _controlHeight * _renderTransformOrigin.Y);

        _centerTransformPoint = control.TranslatePoint(relativeTransformOrigin, canvas);

        var orig = isInitial
            ? _startPoint
            : _centerTransformPoint;

        var fin = isInitial
          ? new Point(_startPoint.X, _startPoint.Y + 1)
          : Mouse.GetPosition(canvas);

        _startVector = Point.Subtract(fin, orig);

        InitTransform();
    }

    private void InitTransform()
    {
        // Re-reads the origin each time, since the IsControlInitialized callback can change it.
        _renderTransformOrigin = control.RenderTransformOrigin;
        if (_rotateTransform == null)
        {
            _rotateTransform = GetRotateTransform();
        }

        // Assigned from the shared transform's current angle on each call.
        _initAngle = _rotateTransform.Angle;
    }

    /// <summary>
    /// The same instance goes to the element and the move thumb, so one angle change rotates both.
    /// </summary>
    private RotateTransform GetRotateTransform()
    {
        if (_rotateTransform == null)
        {
            _rotateTransform = new RotateTransform(0);
            control.RenderTransform = _rotateTransform;

            moveThumb.RenderTransform = _rotateTransform;
        }
        ;

        return _rotateTransform;
    }

    private void SetCenterLocationByAbsolute(Point absoluteCenterLocation)
    {
        // Clamps the center to the host bounds: (−20, 700) in an 800×600 host becomes (0, 600),
        // and CenterPoint becomes (0, 1).
        var updatedCenterX = absoluteCenterLocation.X < 0
            ? 0
            : absoluteCenterLocation.X > ActualWidth
                ? ActualWidth
                : absoluteCenterLocation.X;

        var updatedCenterY = absoluteCenterLocation.Y < 0
            ? 0
            : absoluteCenterLocation.Y > ActualHeight
                ? ActualHeight
                : absoluteCenterLocation.Y;

        SetCenterAbslouteLocation(updatedCenterX, updatedCenterY);

        CenterPoint = new Point(
                _centerAbslouteLocation.X / ActualWidth,
                _centerAbslouteLocation.Y / ActualHeight);
    }

    /// <summary>
    /// Stores the point unclamped; callers that need clamping do it first. The move thumb is
    /// re-centered on it.
    /// </summary>
    private void SetCenterAbslouteLocation(double x, double y)
    {
        _centerAbslouteLocation = new Point(x, y);

        {
            CenterElement(moveThumb, _centerAbslouteLocation);
        }
    }

    private void SetCenterLocationByRelative(Point relativeCenterLocation)
    {
        // Clamps each relative coordinate to 0..1 before converting to pixels.
        var updatedCenterX = relativeCenterLocation.X < 0
            ? 0.0
            : relativeCenterLocation.X > 1
                ? 1.0
                : relativeCenterLocation.X;

        var updatedCenterY = relativeCenterLocation.Y < 0
            ? 0.0
            : relativeCenterLocation.Y > 1
                ? 1.0
                : relativeCenterLocation.Y;

        CenterPoint = new Point(updatedCenterX, updatedCenterY);

        SetCenterAbslouteLocation(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
    }

    private void SetCenterLocationByAbsoluteLocation()
    {
        // Center of the unrotated box, taken from Canvas Left and Top plus half the requested
        // size. A rotation about the element's middle does not move it.
        var centerLocationInOtherControl = new Point(_controlLeft + (_controlWidth / 2), _controlTop + (_controlHeight / 2));
        SetCenterLocationByAbsolute(centerLocationInOtherControl);
    }

    private void SetAbslouteLocationByCenterLocation()
    {
        CenterElement(control, _centerAbslouteLocation);
    }

    private void SetLocation(double x, double y)
    {
        Canvas.SetLeft(control, x);
        Canvas.SetTop(control, y);
    }

    private void SetVerticalLocation(double top, double bottom)
    {
        Canvas.SetTop(control, top);
        // Writes both Top and Bottom attached values.
        Canvas.SetBottom(control, bottom);
    }

    private static void SetHandClosedCursorForResizeThumb(FrameworkElement fe, bool isMouseDown)
    {
        var cursorHelper = CursorHelper.Instance;
        // Closed hand while dragging, open hand otherwise.
        fe.Cursor = isMouseDown ? cursorHelper.HandClosed : cursorHelper.HandOpen;
    }

    private static void CenterElement(FrameworkElement element, Point center)
    {
        // Uses the requested Height and Width rather than the Actual values, so placement reflects
        // sizes just set by the setters, before layout runs again.
        Canvas.SetTop(element, center.Y - element.Height / 2);
        Canvas.SetLeft(element, center.X - element.Width / 2);
    }

    private void SetMaxHeight(double maxHeight) => control.MaxHeight = maxHeight;

    /// <summary>
    /// Also updates Blend and the aspect ratio. A height of 120 in a 600-high host gives a Blend of
    /// 0.1.
    /// </summary>
    private void SetHeight(double heightInner)
    {
        control.Height = heightInner;
        Blend = control.Height / 2 / ActualHeight;
        _aspectRatio = control.Width / control.Height;
        InnerControlSize = control.RenderSize;
        ScreenImageSize = RenderSize;
    }

    private void InitHeight(double blend)
    {
        // Inverse of the Blend formula in SetHeight. Blend itself is not written back, since it is
        // the source value here.
        control.Height = blend * 2 * ActualHeight;
        _aspectRatio = control.Width / control.Height;
        InnerControlSize = control.RenderSize;
        ScreenImageSize = RenderSize;
    }

    private void SetWidth(double widthInner)
    {
        // Recomputes the aspect ratio from the new width and the current height.
        control.Width = widthInner;
        _aspectRatio = control.Width / control.Height;
        InnerControlSize = control.RenderSize;
        ScreenImageSize = RenderSize;
    }

    private void SetHeightByDragCorner(double heightInner, bool isInner = true)
    {
        // Inner drags set the height and Blend, and scale the width by the stored aspect ratio to
        // keep proportions. Outer drags only refresh the reported sizes.
        if (isInner)
        {
            control.Height = heightInner;
            Blend = control.Height / 2 / ActualHeight;
            control.Width = control.Height * _aspectRatio;
        }

        InnerControlSize = control.RenderSize;
        ScreenImageSize = RenderSize;
    }

    private void SetAngle(double angle)
    {
        // Sets the shared transform's angle in degrees, mirrors it to the cursor angle and to
        // AngleRadians, then requests a new measure pass.
        RotationCursorAngle = _rotateTransform.Angle = angle;
        UpdateAngleRadians();
        control.InvalidateMeasure();
    }

    private void InitAngle(double angleRadians)
    {
        // Does not write AngleRadians back, because it is the value being read.
        RotationCursorAngle = _rotateTransform.Angle = AngleHelper.RadiansToDegrees(angleRadians);
        control.InvalidateMeasure();
    }

    private void SetRenderTransformOrigin(Point point)
    {
        // Keeps the cached origin and the element's origin in step.
        _renderTransformOrigin = point;
        control.RenderTransformOrigin = point;
    }

    #region Calculation methods

    /// <summary>
    /// 800 and 600 give 1000.
    /// </summary>
    private static double GetHypotenuse(double cathetus1, double cathetus2)
        => Math.Sqrt((cathetus1 * cathetus1) + (cathetus2 * cathetus2));

    /// <summary>
    /// Height of an ellipse with the given width-to-height ratio that passes through current. With
    /// ratio 2 and center (0, 0), the point (100, 0) gives 1 × 100 = 100, so the width is 200 and
    /// reaches x = 100. The point (0, 50) gives 1 × √(2500 × 4) = 100, so the height reaches y =
    /// 50.
    /// </summary>
    private static double GetEllipseHeight(Point center, Point current, double aspectRatio)
        => 2 / aspectRatio * Math.Sqrt(Math.Pow(current.X - center.X, 2)
                                       + (Math.Pow(current.Y - center.Y, 2) * Math.Pow(aspectRatio, 2)));

    /// <summary>
    /// True only when the resizer sits at a top or bottom edge and also at a left or right edge.
    /// </summary>
    private static bool IsCorner(HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
        => resizerVerticalAlignment is VerticalAlignment.Top or VerticalAlignment.Bottom
           && resizerHorizontalAlignment is HorizontalAlignment.Left or HorizontalAlignment.Right;

    private void UpdateAngleRadians()
    {
        var angleInDegrees = _rotateTransform.Angle;
        AngleRadians = AngleHelper.DegreesToRadians(angleInDegrees);
    }

    #endregion

    #endregion

    #region Event handlers

    private void ExecuteGradientChanged(bool isPreview)
    {
        // Previews only arm the timer; the tick in PreviewGradient executes the command.
        if (isPreview)
        {
            _isPreviewUpdateNeeded = true;
            _previewUpdateTimer?.Start();
        }
        else
        {
            // The final update clears the pending flag and stops the timer before executing
            // immediately with false.
            _isPreviewUpdateNeeded = false;
            _previewUpdateTimer?.Stop();
            GradientChangedCommand?.Execute(isPreview);
        }
    }

    private void PreviewGradient()
    {
        // Timer tick handler. It sends a preview only if one is pending, then stops the timer so
        // the next drag delta must start it again.
        if (_isPreviewUpdateNeeded)
        {
            GradientChangedCommand?.Execute(true);
        }

        _previewUpdateTimer.Stop();
    }


    #endregion
}
