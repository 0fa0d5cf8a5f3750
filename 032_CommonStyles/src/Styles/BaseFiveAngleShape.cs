/*
 * Draws an open or closed outline with rounded corners as a WPF Shape. When ContentWidth changes,
 * a subclass supplies the corner points and radii, and the single PathFigure held by a private
 * Path is rebuilt. The first point becomes the figure's start and the second adds a straight line.
 * Each later point rounds the corner at its predecessor: the last line is shortened and a
 * quadratic Bezier is added through that corner. When IsClosed is set, the corners at the last and
 * first points are rounded as well.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.Styles.Styles;

public abstract class BaseFiveAngleShape : Shape
{
    /// <summary>
    /// The Path only holds geometry; DefiningGeometry exposes it, and the drawing code always works
    /// on the figure at index 0.
    /// </summary>
    private readonly System.Windows.Shapes.Path _path = new ()
    {
        Data = new PathGeometry { Figures = { new PathFigure() { } } }
    };

    public static readonly DependencyProperty ContentWidthProperty =
        DependencyProperty.Register(
            nameof(ContentWidth),
            typeof(double),
            typeof(BaseFiveAngleShape),
            new PropertyMetadata(0.0, OnContentWidthPropertyChanged));

    public bool IsClosed { get; set; }
    protected override Geometry DefiningGeometry => _path.Data;
    /// <summary>
    /// Assigned only in the ContentWidth callback, so it stays null until ContentWidth first
    /// changes.
    /// </summary>
    public PointCollection Points { get; private set; } = null!;
    
    public abstract double TrianglePartOffset { get; }
    
    public double ContentWidth
    {
        get => (double)GetValue(ContentWidthProperty);
        set => SetValue(ContentWidthProperty, value);
    }
    
    /// <summary>
    /// Radii[i-2] rounds the corner at Points[i-1], and Radii[Count-1] rounds both closing corners,
    /// so a closed shape needs as many radii as points.
    /// </summary>
    public abstract List<double> Radii { get; }

    protected abstract PointCollection UpdatePoints();

    private static void OnContentWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is BaseFiveAngleShape shape)
        {
            shape.SetCurrentValue(ContentWidthProperty, (double)e.NewValue);
            // Points must be refreshed first because RedrawShape reads them.
            shape.Points = shape.UpdatePoints();
            shape.RedrawShape();
        }
    }

    private void RedrawShape()
    {
        if (_path.Data is not PathGeometry pathGeometry)
            return;

        var pathFigure = pathGeometry.Figures[0];
        // Clearing keeps segments from earlier widths from piling up.
        pathFigure.Segments.Clear();
        for (int i = 0; i < Points.Count; i++)
        {
            switch (i)
            {
                case 0:
                    AddPointToPath(Points[i]);
                    break;
                case 1:
                    AddPointToPath(Points[i], Points[i - 1]);
                    break;
                default:
                    // Example: for i = 2, the corner at Points[1] is rounded with Radii[0].
                    AddPointToPath(Points[i], Points[i - 1], Points[i - 2], Radii[i-2]);
                    break;
            }
        }
        
        if (IsClosed)
        {
            CloseFigure(pathFigure);
        }
    }

    private void AddPointToPath(Point currentPoint, Point? prevPoint = null, Point? prevPrevPoint = null, double arcRoundness = 0) 
    {
        if (Points.Count == 0)
            return;
            
        if(_path.Data is not PathGeometry pathGeometry)
            return;

        var path = pathGeometry.Figures[0];
   
        if (prevPoint == null)
        {
            path.StartPoint = currentPoint;
        }
        else if (prevPrevPoint == null)
        {
            var line = new LineSegment { Point = currentPoint };
            path.Segments.Add(line);
        }
        else
        {
            ConnectLinePoints(path, prevPrevPoint.Value, prevPoint.Value, currentPoint, arcRoundness);
        }
    }

    private void CloseFigure(PathFigure pathFigure)
    {
        if(Points.Count < 3)
            return;
        // linePointFirst lies one radius before Points[0] on the closing edge, and linePointSecond
        // lies one radius after it on the first edge.
        var linePointFirst = GetPointAtDistance(Points[Points.Count-1], Points[0], Radii[Points.Count-1]);
        var linePointSecond = GetPointAtDistance(Points[0], Points[1], Radii[Points.Count-1], true);

        ConnectLinePoints(pathFigure, Points[^2], Points[^1], linePointFirst, Radii[Points.Count-1]);
        var connection = new QuadraticBezierSegment { Point1 = Points[0], Point2 = linePointSecond };
        pathFigure.Segments.Add(connection);
        // Moving the start onto the end of the closing curve removes the sharp corner at
        // Points[0].
        pathFigure.StartPoint = linePointSecond;
    }
    private static void ConnectLinePoints(PathFigure pathFigure, Point p1, Point p2, Point p3, double roundness)
    {
        var linePointSecond = GetPointAtDistance(p1, p2, roundness, false);
        var linePointThird = GetPointAtDistance(p2, p3, roundness, true);

        //replace the previous end point
        var pathFigureSegmentsCount = pathFigure.Segments.Count - 1;
        ((LineSegment)pathFigure.Segments[pathFigureSegmentsCount]).Point = linePointSecond;

        // p2 acts as the control point, so the curve bends toward the corner without passing
        // through it.
        var connection = new QuadraticBezierSegment { Point1 = p2, Point2 = linePointThird, IsSmoothJoin = true };
        pathFigure.Segments.Add(connection);

        var line = new LineSegment { Point = p3 };
        pathFigure.Segments.Add(line);
    }

    private static Point GetPointAtDistance(Point p1, Point p2, double distance, bool isFirstPoint = false)
    {
        // Calculate the distance between the two points
        var pointDistance = Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
    
        // Clamping to half the edge keeps the two roundings that share an edge from crossing. For
        // example, a 10-unit edge with radius 8 uses 5.
        if (distance > pointDistance/2)
            distance = pointDistance/2;

        // Calculate the proportion of the way from p1 to p2
        var proportion = isFirstPoint ? distance / pointDistance : (pointDistance - distance) / pointDistance;

        // Calculate the new point's x, y coordinates
        var x = p1.X + proportion * (p2.X - p1.X);
        var y = p1.Y + proportion * (p2.Y - p1.Y);

        // Return the new point
        return new Point(x, y);
    }
}
