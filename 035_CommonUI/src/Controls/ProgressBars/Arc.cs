/*
 * Draws an open circular arc as a WPF shape, centred on the origin, from StartAngle to EndAngle in
 * degrees at the given Radius. The three dependency properties are registered to affect rendering,
 * so changing any of them makes WPF read DefiningGeometry again. Each read builds a fresh path
 * geometry with a single arc segment. The constructor rounds both stroke ends, so a thick stroke
 * draws with rounded tips.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Common.UI.Controls.ProgressBars
{
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get => (double)this.GetValue(StartAngleProperty);
            set => this.SetValue(StartAngleProperty, value);
        }
        public double EndAngle
        {
            get => (double)this.GetValue(EndAngleProperty);
            set => this.SetValue(EndAngleProperty, value);
        }
        public double Radius
        {
            get => (double)this.GetValue(RadiusProperty);
            set => this.SetValue(RadiusProperty, value);
        }

        /// <summary>
        /// Points the default style key at Arc, so theme styles keyed by this type are looked up
        /// for it rather than for Shape.
        /// </summary>
        static Arc()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Arc), new FrameworkPropertyMetadata(typeof(Arc)));
        }

        public Arc()
        {
            this.StrokeEndLineCap = PenLineCap.Round;
            this.StrokeStartLineCap = PenLineCap.Round;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var startAngleInRad = this.StartAngle * Math.PI / 180;
                var endAngleInRad = this.EndAngle * Math.PI / 180;

                // Negative angles from -360 upward are shifted by one full turn into the 0 to 2π
                // range; angles of 360 or more are left as they are.
                var normalizedStart = this.StartAngle < 0 ? startAngleInRad + 2 * Math.PI : startAngleInRad;
                var normalizedEnd = this.EndAngle < 0 ? endAngleInRad + 2 * Math.PI : endAngleInRad;
                // Forces the end to lie after the start so the sweep runs one way. Example:
                // StartAngle -90 and EndAngle 90 give 3π/2 and π/2, and the end becomes 5π/2, a
                // half-turn sweep.
                if (normalizedEnd < normalizedStart)
                {
                    normalizedEnd += 2 * Math.PI;
                }

                var isLargeArc = Math.Abs(normalizedEnd - normalizedStart) < Math.PI;

                // Points are taken relative to (0,0). With Radius 10 and the angles above, the
                // start is (0,-10) and the end (0,10), so the geometry reaches into negative
                // coordinates.
                var start = new Point(
                    Math.Cos(normalizedStart) * this.Radius,
                    Math.Sin(normalizedStart) * this.Radius
                    );
                var end = new Point(
                    Math.Cos(normalizedEnd) * this.Radius,
                    Math.Sin(normalizedEnd) * this.Radius
                    );

                var segments = new List<PathSegment>
                {
                    new ArcSegment(end, new Size(this.Radius, this.Radius), 0, isLargeArc, SweepDirection.Counterclockwise, true)
                };

                var figures = new List<PathFigure>
                {
                    new PathFigure(start, segments, true) { IsClosed = false }
                };

                return new PathGeometry(figures, FillRule.EvenOdd, null);
            }
        }
    }
}
