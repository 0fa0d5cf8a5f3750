/*
 * Builds small vector drawings of hotspot marks: a splitter arrow, two plus signs, a minus sign
 * and three circle layers. Each polygon mark is a larger white shape with a smaller black shape
 * drawn over it, leaving a white rim. Each polygon group is translated so its chosen center point
 * lands on the origin. The circles are centered on the origin directly. The two polygon brushes
 * are created once on first use and shared by every polygon drawing.
 */
namespace Common.Cursors.Behaviors
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    public static class GeometryHotspotGenerator
    {
        /// <summary>
        /// Created lazily by GetBorderBrush and GetForegoundBrush; the same instances are handed to
        /// every polygon drawing.
        /// </summary>
        private static Brush _borderBrushHotspot;
        private static Brush _fillBrushHotspot;

        /// <summary>
        /// A double-headed horizontal arrow with a vertical bar in the middle. The white outline
        /// spans 0 to 17 by 0 to 16, and the black inner shape is inset by about one unit.
        /// </summary>
        public static Drawing GetSplitter()
        {
            Point startPoint = new Point(0, 8);
            List<Point> command = new List<Point>()
                {
                    new Point(5.5, 2.5),
                    new Point(5.5, 6),
                    new Point(6.5, 6),
                    new Point(6.5, 0),

                    new Point(10.5, 0),
                    new Point(10.5, 6),
                    new Point(11.5, 6),
                    new Point(11.5, 2.5),

                    new Point(17, 8),

                    new Point(11.5, 13.5),
                    new Point(11.5, 10),
                    new Point(10.5, 10),
                    new Point(10.5, 16),

                    new Point(6.5, 16),
                    new Point(6.5, 10),
                    new Point(5.5, 10),
                    new Point(5.5, 13.5),
                };

            Point startPointForeground = new Point(1.5, 8);
            List<Point> commandForeground = new List<Point>
                {
                    new Point(4.5, 5),
                    new Point(4.5, 7),
                    new Point(7.5, 7),
                    new Point(7.5, 1),
                    new Point(9.5, 1),
                    new Point(9.5, 7),
                    new Point(12.5, 7),
                    new Point(12.5, 5),

                    new Point(15.5, 8),

                    new Point(12.5, 11),
                    new Point(12.5, 9),
                    new Point(9.5, 9),
                    new Point(9.5, 15),
                    new Point(7.5, 15),
                    new Point(7.5, 9),
                    new Point(4.5, 9),
                    new Point(4.5, 11),
                };

            GeometryDrawing hotspotDraw = GenerateGeometryDrawing(startPoint, command, GetBorderBrush(), null);
            GeometryDrawing baseHotspotDraw = GenerateGeometryDrawing(startPointForeground, commandForeground, GetForegoundBrush(), null);

            var result = new DrawingGroup();
            // Child order sets paint order: the white shape is drawn first and the black one over
            // it.
            result.Children = new DrawingCollection(new[] { hotspotDraw, baseHotspotDraw });

            // Moves point (8, 8) of the outline to the origin.
            result.Transform = new TranslateTransform(-8.0, -8.0);

            return result;
        }

        /// <summary>
        /// A 9 by 9 plus with 3-unit-wide arms. The black plus inside has 1-unit arms running from
        /// 1 to 8.
        /// </summary>
        public static Drawing GetOddPlus()
        {
            Point startPoint = new Point(0.0, 3.0);
            List<Point> command = new List<Point>
                {
                    new Point(3.0, 3.0),
                    new Point(3.0, 0.0),
                    new Point(6.0, 0.0),
                    new Point(6.0, 3.0),
                    new Point(9.0, 3.0),
                    new Point(9.0, 6.0),
                    new Point(6.0, 6.0),
                    new Point(6.0, 9.0),
                    new Point(3.0, 9.0),
                    new Point(3.0, 6.0),
                    new Point(0.0, 6.0)
                };

            Point startPointForeground = new Point(1, 4);
            List<Point> commandForeground = new List<Point>
                {
                    new Point(4, 4),
                    new Point(4, 1),
                    new Point(5, 1),
                    new Point(5, 4),
                    new Point(8, 4),
                    new Point(8, 5),
                    new Point(5, 5),
                    new Point(5, 8),
                    new Point(4, 8),
                    new Point(4, 5),
                    new Point(1, 5),
                };

            GeometryDrawing hotspotDraw = GenerateGeometryDrawing(startPoint, command, GetBorderBrush(), null);
            GeometryDrawing baseHotspotDraw = GenerateGeometryDrawing(startPointForeground, commandForeground, GetForegoundBrush(), null);

            var result = new DrawingGroup();
            result.Children = new DrawingCollection(new[] { hotspotDraw, baseHotspotDraw });

            // Moves the center (4.5, 4.5) to the origin and requests high-quality scaling for the
            // group.
            result.Transform = new TranslateTransform(-4.5, -4.5);
            RenderOptions.SetBitmapScalingMode(result, BitmapScalingMode.HighQuality);

            return result;
        }

        /// <summary>
        /// An 8 by 8 plus with 4-unit-wide arms. The black plus inside spans 2 to 6 with 2-unit
        /// arms.
        /// </summary>
        public static Drawing GetEvenPlus()
        {
            Point startPoint = new Point(0, 2);
            List<Point> command = new List<Point>
                {
                    new Point(2, 2),
                    new Point(2, 0),
                    new Point(6, 0),
                    new Point(6, 2),
                    new Point(8, 2),
                    new Point(8, 6),
                    new Point(6, 6),
                    new Point(6, 8),
                    new Point(2, 8),
                    new Point(2, 6),
                    new Point(0, 6),
                };

            Point startPointForeground = new Point(2, 3);
            List<Point> commandForeground = new List<Point>
            {
                new Point(3, 3),
                new Point(3, 2),
                new Point(5, 2),
                new Point(5, 3),
                new Point(6, 3),
                new Point(6, 5),
                new Point(5, 5),
                new Point(5, 6),
                new Point(3, 6),
                new Point(3, 5),
                new Point(2, 5),
            };

            GeometryDrawing hotspotDraw = GenerateGeometryDrawing(startPoint, command, GetBorderBrush(), null);
            GeometryDrawing baseHotspotDraw = GenerateGeometryDrawing(startPointForeground, commandForeground, GetForegoundBrush(), null);

            var result = new DrawingGroup();
            result.Children = new DrawingCollection(new[] { hotspotDraw, baseHotspotDraw });

            // Moves the center (4, 4) to the origin. Nearest-neighbor scaling and aliased edges
            // keep its whole-unit edges from being smoothed.
            result.Transform = new TranslateTransform(-4, -4);
            RenderOptions.SetBitmapScalingMode(result, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(result, EdgeMode.Aliased);

            return result;
        }

        /// <summary>
        /// A white 9 by 3 bar with a black 7 by 1 bar inset at (1, 1). Here the list named
        /// commandForeground holds the white outline and command holds the black inner bar.
        /// </summary>
        public static Drawing GetMinus()
        {
            Point startPoint = new Point(0, 0);
            List<Point> commandForeground = new List<Point>
            {
                new Point(9, 0),
                new Point(9, 3),
                new Point(0, 3),
            };
            List<Point> command = new List<Point>
            {
                new Point(8, 1),
                new Point(8, 2),
                new Point(1, 2),
            };

            GeometryDrawing hotspotDraw = GenerateGeometryDrawing(startPoint, commandForeground, GetBorderBrush(), null);
            GeometryDrawing baseHotspotDraw = GenerateGeometryDrawing(new Point(1, 1), command, GetForegoundBrush(), null);

            DrawingGroup result = new DrawingGroup();
            result.Children = new DrawingCollection(new[] { hotspotDraw, baseHotspotDraw });

            // Moves point (5, 2) to the origin.
            result.Transform = new TranslateTransform(-5, -2);

            return result;
        }

        /// <summary>
        /// A semi-transparent black outline with no fill, whose radius shrinks by half the softness
        /// as a percentage. Radius 20 and softness 40 give 20 * (100 - 20) / 100 = 16; softness 0
        /// keeps the full radius and softness 200 gives 0.
        /// </summary>
        public static Drawing GetInternalСircle(double radius, double softness)
        {
            var radius1 = radius * (100 - (softness / 2)) / 100;
            var geometryDrawing = new GeometryDrawing
            {
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(133, 0, 0, 0)), 1),
                Geometry = new EllipseGeometry(new Point(), radius1, radius1),
            };

            return geometryDrawing;
        }

        /// <summary>
        /// A translucent white disk with an opaque white 1-unit outline at exactly radius.
        /// </summary>
        public static Drawing GetMiddleCircle(double radius)
        {
            return new GeometryDrawing
            {
                Brush = new SolidColorBrush(Color.FromArgb(77, 255, 255, 255)),
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), 1),
                Geometry = new EllipseGeometry(new Point(), radius, radius),
            };
        }

        /// <summary>
        /// An opaque black 1-unit outline at radius with no fill.
        /// </summary>
        public static Drawing GetExternalСircle(double radius)
        {
            var geometryDrawing = new GeometryDrawing
            {
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)), 1),
                Geometry = new EllipseGeometry(new Point(), radius, radius),
            };

            RenderOptions.SetEdgeMode(geometryDrawing, EdgeMode.Unspecified);
            return geometryDrawing;
        }

        /// <summary>
        /// Creates the white brush on the first call and returns the same instance on every later
        /// call.
        /// </summary>
        private static Brush GetBorderBrush()
        {
            if (_borderBrushHotspot == null)
            {
                _borderBrushHotspot = new SolidColorBrush(Colors.White);
            }

            return _borderBrushHotspot;
        }

        /// <summary>
        /// The same lazy creation, for the black brush.
        /// </summary>
        private static Brush GetForegoundBrush()
        {
            if (_fillBrushHotspot == null)
            {
                _fillBrushHotspot = new SolidColorBrush(Colors.Black);
            }

            return _fillBrushHotspot;
        }

        /// <summary>
        /// Builds one figure from startPoint through every point in order. The segment is created
        /// unstroked and every caller passes a null pen, so only the brush fill is painted. The
        /// fill treats the open figure as closed back to startPoint.
        /// </summary>
        private static GeometryDrawing GenerateGeometryDrawing(Point startPoint, IEnumerable<Point> pointCollection, Brush brush, Pen pen)
        {
            PathSegmentCollection pathCollection = new PathSegmentCollection(new[] { new PolyLineSegment(pointCollection, false) });

            PathFigure pathFigure = new PathFigure
            {
                StartPoint = startPoint,
                Segments = pathCollection,
            };

            PathGeometry pathGeometry = new PathGeometry(new[] { pathFigure });

            return new GeometryDrawing(brush, pen, pathGeometry);
        }
    }
}
