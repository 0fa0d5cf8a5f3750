/*
 * Draws an animated network of drifting dots into a single DrawingVisual that is the element's
 * only visual child. On Loaded it attaches the visual, builds the dot array and subscribes to
 * CompositionTarget.Rendering. Each new frame moves every dot and redraws the whole scene. A line
 * joins two dots only when they are close to each other and at least one of them is near
 * Attractor. A size change recenters Attractor and resizes the dot array.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Common.UI.Controls.GalaxyLoader;

public class GalaxyHost : FrameworkElement
{
    #region Private properties
    /// <summary>
    /// Stays unassigned until CreateDots runs with a positive DotsCount.
    /// </summary>
    private GalaxyDot[] _dots = null!;
    private VisualCollection _visuals = null!;
    private TimeSpan _frameRenderedTimeStamp;
    private Brush _brush = null!;
    private Pen _pen = null!;
    private bool _isLoaded;
    private DrawingVisual _visual = null!;
    #endregion

    #region Public fields
    /// <summary>
    /// Set to the element's centre by SetDefaultAttractor. At construction ActualWidth and
    /// ActualHeight are still 0, so it starts at (0,0) until the first size change.
    /// </summary>
    public Point Attractor { get; set; }
    public int DotsCount { get; set; }

    private Color _color = System.Windows.Media.Colors.White;
    public Color Color
    {
        get => _color;
        set
        {
            _color = value;
            SetColors();
            // At runtime Update does nothing, so the new brush is picked up on the next rendered
            // frame.
            Update();
        }
    }

    private double _lineThickness = 0.1;
    public double LineThickness
    {
        get => _lineThickness;
        set
        {
            _lineThickness = value;
            SetColors();
            Update();
        }
    }

    private double _highlightDistance = 80;
    public double HighlightDistance
    {
        get => _highlightDistance;
        set
        {
            _highlightDistance = value;
            Update();
        }
    }

    private double _connectDistance = 60;
    public double ConnectDistance
    {
        get => _connectDistance;
        set
        {
            _connectDistance = value;
            Update();
        }
    }
    #endregion

    public GalaxyHost()
    {
        Init();
        SizeChanged += OnSizeChanged;
    }

    private void OnSizeChanged(object? sender, SizeChangedEventArgs e)
    {
        SetDefaultAttractor();
        CreateDots();
    }

    public void Start() => StartRepaintTimer();

    public void Stop() => StopRepaintTimer();

    #region Private methods

    protected override int VisualChildrenCount => 1;

    /// <summary>
    /// The index is ignored because there is exactly one child.
    /// </summary>
    protected override Visual GetVisualChild(int index) => _visuals[0];

    private void AddVisualToTree()
    {
        // Removing first keeps a repeated Loaded event from adding the same visual twice.
        RemoveVisualFromTree();

        AddVisualChild(_visuals[0]);
        AddLogicalChild(_visuals[0]);
    }

    private void RemoveVisualFromTree()
    {
        RemoveLogicalChild(_visuals[0]);
        RemoveVisualChild(_visuals[0]);
    }

    private void Init()
    {
        _visual = new DrawingVisual();

        _visuals = new VisualCollection(this)
        {
            _visual,
        };

        // Load and unload can happen repeatedly, for example when the control is moved in the
        // tree, so setup is tied to these events rather than to the constructor.
        Loaded += (s, e) => OnLoaded();
        Unloaded += (s, e) => OnUnloaded();

        SetDefaultAttractor();
        SetColors();
    }

    private void OnLoaded()
    {
        AddVisualToTree();
        CreateDots();
        Repaint();
        StartRepaintTimer();
        _isLoaded = true;
    }

    private void OnUnloaded()
    {
        // The Rendering subscription is not removed here, but Repaint returns early while this
        // flag is false.
        _isLoaded = false;
        RemoveVisualFromTree();
    }

    /// <summary>
    /// Rebuilds both objects because the pen wraps the brush, so a colour change must also produce
    /// a new pen.
    /// </summary>
    private void SetColors()
    {
        _brush = new SolidColorBrush(_color);
        _pen = new Pen(_brush, _lineThickness);
    }

    public void SetDefaultAttractor() => Attractor = new Point(ActualWidth / 2, ActualHeight / 2);

    /// <summary>
    /// Existing dots keep their positions when the count changes. With 50 dots and DotsCount 80, 30
    /// new dots are appended; with DotsCount 20, the first 20 are kept. A DotsCount of 0 or less
    /// leaves the array untouched.
    /// </summary>
    private void CreateDots()
    {
        if (DotsCount > 0)
        {
            if (_dots is null)
            {
                _dots = new GalaxyDot[DotsCount];
                for (int i = 0; i < DotsCount; i++)
                {
                    _dots[i] = new GalaxyDot();
                }
            }
            else if (DotsCount > _dots.Length)
            {
                _dots = _dots.Concat(Enumerable.Range(0, DotsCount - _dots.Length)
                                               .Select(_ => new GalaxyDot()))
                             .ToArray();
            }
            else if (DotsCount < _dots.Length)
            {
                _dots = _dots.Take(DotsCount)
                             .ToArray();
            }
        }
    }

    private void StartRepaintTimer()
    {
        // Unsubscribing first keeps the handler attached at most once, even if Start is called
        // several times.
        StopRepaintTimer();

        if (IsInDesignMode())
            return;

        if (Parent is UIElement uiElement && !uiElement.IsVisible)
            return;

        CompositionTarget.Rendering += CompositionTarget_Rendering;
    }

    private void StopRepaintTimer() => CompositionTarget.Rendering -= CompositionTarget_Rendering;

    private void CompositionTarget_Rendering(object? sender, EventArgs e)
    {
        if (e is RenderingEventArgs args)
        {
            // Rendering can fire more than once for the same frame, so frames with an unchanged
            // RenderingTime are skipped.
            if (_frameRenderedTimeStamp == args.RenderingTime)
                return;

            _frameRenderedTimeStamp = args.RenderingTime;
        }
        Repaint();
    }

    private void Update()
    {
        if (!_isLoaded)
            return;

        // Only the designer needs an explicit redraw; at runtime the Rendering loop redraws every
        // frame anyway.
        if (IsInDesignMode())
        {
            Repaint();
        }
    }

    private void Repaint()
    {
        if (!_isLoaded)
            return;

        // Any exception from moving or drawing is discarded, and the next Rendering event simply
        // tries again.
        try
        {
            foreach (var dot in _dots)
            {
                dot.Move();
            }
            Render();
        }
        catch { }
    }

    private void Render()
    {

        var dc = _visual.RenderOpen();

        // Each unordered pair is visited once because j starts after i, so the work grows with the
        // square of DotsCount.
        for (int i = 0; i < DotsCount; i++)
        {
            var first = _dots[i];
            var firstPoint = first.ToPoint(ActualWidth, ActualHeight);

            DrawPoint(firstPoint, first.Radius, dc);

            for (int j = i + 1; j < DotsCount; j++)
            {
                var second = _dots[j];

                var secondPoint = second.ToPoint(ActualWidth, ActualHeight);

                if (IsAnyNearToAttractor(firstPoint, secondPoint) && IsConnected(firstPoint, secondPoint))
                {
                    DrawLine(firstPoint, secondPoint, dc);
                }
            }
        }
        dc.Close();
    }

    /// <summary>
    /// A null pen draws the dot as a filled circle with no outline.
    /// </summary>
    private void DrawPoint(Point point, double radius, DrawingContext context) => context.DrawEllipse(_brush, null!, point, radius, radius);

    private void DrawLine(Point first, Point second, DrawingContext context) => context.DrawLine(_pen, first, second);

    private bool IsAnyNearToAttractor(Point first, Point second)
    {
        // This tests a square rather than a circle. With Attractor at (100,100) and distance 80, a
        // point at (170,30) qualifies because both offsets are 70.
        var firstCondition = Math.Abs(first.X - Attractor.X) <= _highlightDistance 
                              && Math.Abs(first.Y - Attractor.Y) <= _highlightDistance;

        var secondCondition = Math.Abs(second.X - Attractor.X) <= _highlightDistance
                               && Math.Abs(second.Y - Attractor.Y) <= _highlightDistance;

        return firstCondition || secondCondition;
    }

    private bool IsConnected(Point first, Point second)
    {
        // Both axis gaps must be within ConnectDistance. With 60, points at (0,0) and (60,60) are
        // connected, but points at (0,0) and (61,0) are not.
        return Math.Abs(first.X - second.X) <= _connectDistance
               && Math.Abs(first.Y - second.Y) <= _connectDistance;
    }

    private bool IsInDesignMode() => DesignerProperties.GetIsInDesignMode(new DependencyObject());
    #endregion
}
