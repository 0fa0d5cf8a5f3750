/*
 * Draggable center marker on a canvas. CenterPoint holds the center in relative coordinates, where
 * -1 and 1 are the control's edges, and the thumb sits at the matching pixel position. Dragging
 * moves the thumb and rewrites CenterPoint, and a DispatcherTimer executes GradientChangedCommand
 * with true as a throttled preview. Releasing the thumb stops the timer and executes the command
 * once with false as the commit. Changes to CenterPoint, to the control's size, or a Load
 * reposition the thumb from the relative value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Common.PlaceCenter.UserControls;

/// <summary>
/// Interaction logic for BlurCenter.xaml
/// </summary>
public partial class BlurCenter
{
    /// <summary>
    /// Interval between preview updates while dragging.
    /// </summary>
    private static readonly TimeSpan GradientToolPreviewUpdate = TimeSpan.FromMilliseconds(100d);

    #region Dependency Properties

    public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register(
        nameof(CenterPoint),
        typeof(Point),
        typeof(BlurCenter),
        new PropertyMetadata(OnCenterPointPropertyChanged));

    public static DependencyProperty GradientChangedCommandProperty = DependencyProperty.Register(
        nameof(GradientChangedCommand),
        typeof(ICommand),
        typeof(BlurCenter));

    public static readonly DependencyProperty MoveThumbDiameterProperty = DependencyProperty.Register(
        nameof(MoveThumbDiameter),
        typeof(int),
        typeof(BlurCenter),
        new PropertyMetadata(20));

    public static readonly DependencyProperty MoveThumbStrokeThicknessProperty = DependencyProperty.Register(
        nameof(MoveThumbStrokeThickness),
        typeof(int),
        typeof(BlurCenter),
        new PropertyMetadata(3));

    #endregion

    #region Properties

    public Point CenterPoint
    {
        get => (Point)GetValue(CenterPointProperty);
        set => SetValue(CenterPointProperty, value);
    }

    public ICommand GradientChangedCommand
    {
        get => (ICommand)GetValue(GradientChangedCommandProperty);
        set => SetValue(GradientChangedCommandProperty, value);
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

    #endregion

    private Point _centerAbslouteLocation;
    private bool _isPreviewUpdateNeeded;
    private DispatcherTimer _previewUpdateTimer;

    public BlurCenter()
    {
        InitializeComponent();
        Loaded += OnLoaded;
        SizeChanged += OnSizeChanged;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // A resize from an empty size, such as the first layout, is skipped. OnLoaded then places
        // the thumb.
        if (e.PreviousSize == new Size())
        {
            return;
        }

        InitCenterLocation();
    }

    private static void OnCenterPointPropertyChanged(DependencyObject o,
        DependencyPropertyChangedEventArgs e)
    {
        // Setting CenterPoint from a drag also lands here. The thumb is then recomputed from the
        // relative value, which gives back the same pixel position while the size is nonzero.
        if (o is not BlurCenter s)
        {
            return;
        }

        s.InitCenterLocation();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is BlurCenter c)
        {
            c.InitControl();
        }
    }

    private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
    {
        var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
        Move(dragDelta);
        ExecuteGradientChanged(true);
    }

    private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
    {
        ExecuteGradientChanged(false);
    }

    #region Methods

    private void Move(Point dragDelta)
    {
        // Drag deltas are added to the stored pixel location rather than read from the thumb's
        // canvas position.
        var x = _centerAbslouteLocation.X + dragDelta.X;
        var y = _centerAbslouteLocation.Y + dragDelta.Y;
        SetCenterLocationByAbsolute(new Point(x, y));
    }

    private void InitControl()
    {
        InitTimer();
        InitCenterLocation();
    }

    private void InitTimer()
    {
        // The previous timer is stopped before replacing it, so a reload does not leave a second
        // timer ticking.
        if (_previewUpdateTimer != null)
        {
            _previewUpdateTimer.Stop();
            _previewUpdateTimer = null;
        }

        _previewUpdateTimer = new DispatcherTimer(GradientToolPreviewUpdate, DispatcherPriority.Normal, (s, e) => { PreviewGradient(); }, Dispatcher);
    }

    private void InitCenterLocation()
    {
        SetCenterLocationByRelative(CenterPoint);
    }

    private void SetCenterLocationByAbsolute(Point absoluteCenterLocation)
    {
        // Maps pixels to the range -1..1. For example, with ActualWidth 400 and x 300,
        // 2*(300/400)-1 gives 0.5.
        var x = 2 * (absoluteCenterLocation.X / ActualWidth) - 1;
        var y = 2 * (absoluteCenterLocation.Y / ActualHeight) - 1;
        SetCenterAbslouteLocation(absoluteCenterLocation.X, absoluteCenterLocation.Y);
        // Assigning CenterPoint triggers OnCenterPointPropertyChanged, which re-places the thumb.
        CenterPoint = new Point(x, y);
    }

    private void SetCenterAbslouteLocation(double x, double y)
    {
        _centerAbslouteLocation = new Point(x, y);
        CenterElement(moveThumb, _centerAbslouteLocation);
    }

    private void SetCenterLocationByRelative(Point relativeCenterLocation)
    {
        // Inverse of the absolute mapping. For example, (0.5+1)/2*400 gives 300.
        var x = (relativeCenterLocation.X + 1) / 2 * ActualWidth;
        var y = (relativeCenterLocation.Y + 1) / 2 * ActualHeight;
        SetCenterAbslouteLocation(x, y);
    }

    private static void CenterElement(FrameworkElement element, Point center)
    {
        // Canvas offsets position the top-left corner, so half of the element's Width and Height
        // is subtracted to center it.
        Canvas.SetTop(element, center.Y - element.Height / 2);
        Canvas.SetLeft(element, center.X - element.Width / 2);
    }

    private void ExecuteGradientChanged(bool isPreview)
    {
        if (isPreview)
        {
            // Each drag delta only marks a preview as pending and starts the timer. The command
            // itself runs from the timer tick, not once per mouse move.
            _isPreviewUpdateNeeded = true;
            _previewUpdateTimer?.Start();
            return;
        }

        // Clearing the pending flag and stopping the timer keeps a late tick from sending a
        // preview after the commit.
        _isPreviewUpdateNeeded = false;
        _previewUpdateTimer?.Stop();
        GradientChangedCommand?.Execute(isPreview);
    }

    private void PreviewGradient()
    {
        if (_isPreviewUpdateNeeded)
        {
            GradientChangedCommand?.Execute(true);
        }

        // The timer is stopped after every tick, so one preview runs per start until the next drag
        // delta starts it again.
        _previewUpdateTimer.Stop();
    }

    #endregion
}
