/*
 * Draws a rounded speech-bubble outline: a rectangle whose corners have radius CornerRadius, plus
 * a triangular pointer 20 wide and 8 tall on the top or bottom edge. OnRender picks one of two
 * geometry builders by IsTopArrow, fills the result with Background and strokes it with
 * BorderBrush. Both builders work from ActualWidth and ActualHeight, so the outline is rebuilt for
 * the current size on each render. The static constructor registers the three properties and
 * points the default style key at this type, so a theme style keyed to CursorBorder applies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UI.Controls
{
    public class CursorBorder : ContentControl
    {
        #region Properties

        /// <summary>
        /// Horizontal position of the arrow tip; 0 means centred, so the tip cannot be placed at
        /// exactly x = 0.
        /// </summary>
        public static DependencyProperty ArrowStartPositionProperty;
        public static DependencyProperty CornerRadiusProperty;
        public static DependencyProperty IsTopArrowProperty;
        
        static CursorBorder()
        {
            ArrowStartPositionProperty = DependencyProperty.Register(nameof(ArrowStartPosition), typeof(double),
                typeof(CursorBorder), new PropertyMetadata(0d));

            CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius), typeof(double), typeof(CursorBorder),
                new PropertyMetadata(0d));

            IsTopArrowProperty = DependencyProperty.Register(nameof(IsTopArrow), typeof(bool), typeof(CursorBorder),
                new PropertyMetadata(true));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(CursorBorder),
                new FrameworkPropertyMetadata(typeof(CursorBorder)));
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double ArrowStartPosition
        {
            get => (double)GetValue(ArrowStartPositionProperty);
            set => SetValue(ArrowStartPositionProperty, value);
        }

        public bool IsTopArrow
        {
            get => (bool)GetValue(IsTopArrowProperty);
            set => SetValue(IsTopArrowProperty, value);
        }

        #endregion

        #region Routed Events

        protected override void OnRender(DrawingContext dc)
        {
            StreamGeometry geometry;
            if (IsTopArrow)
                geometry = CreateStreamGeometryWithTopArrow();
            else
                geometry = CreateStreamGeometryWithBottomArrow();

            // Only BorderThickness.Top sets the pen width, and one stroke of that width is drawn
            // around the whole outline, arrow included.
            dc.DrawGeometry(Background, new Pen(BorderBrush, BorderThickness.Top), geometry);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the outline with the arrow pointing up: the body spans y from 8 to ActualHeight
        /// and the tip touches y = 0. Example with width 100, height 50, CornerRadius 4 and
        /// ArrowStartPosition 0: the tip is at (50,0), the arrow base runs from (40,8) to (60,8),
        /// and the straight top edge ends at (96,8).
        /// </summary>
        private StreamGeometry CreateStreamGeometryWithTopArrow()
        {
            Size cornerRadiusSize = new Size(CornerRadius, CornerRadius);
            // Height of the arrow; the body's top edge sits this far below the control's top.
            int arrowOffset = 8;

            Point topLeftStart = new Point(CornerRadius, arrowOffset);
            Point topLetalRight = new Point(ActualWidth - CornerRadius, arrowOffset);
            
            double topX = ActualWidth / 2;
            // The value is used as is, with no clamping; with width 100 and ArrowStartPosition 5,
            // the arrow base runs from x = -5 to x = 15.
            if (ArrowStartPosition != 0)
                topX = ArrowStartPosition;
            
            Point arrowTopLeft = new Point(topX - 10, arrowOffset);
            Point arrowTopTop = new Point(topX, 0);
            Point arrowTopRight = new Point(topX + 10, arrowOffset);

            Point topRightAfterRightCorner = new Point(ActualWidth, arrowOffset + CornerRadius);
            Point rightBottomBeforeBottomCorner = new Point(ActualWidth, ActualHeight - CornerRadius);
            // bottomEndRight lies at the left end of the bottom edge (x = CornerRadius) and
            // bottomEndLeft at the right end (x = width - CornerRadius); the path runs along the
            // bottom from right to left.
            Point bottomEndRight = new Point(CornerRadius, ActualHeight);
            Point bottomEndLeft = new Point(ActualWidth - CornerRadius, ActualHeight);

            Point leftBottomAfterBottomCorner = new Point(0, arrowOffset + CornerRadius);
            Point leftEnd = new Point(0, ActualHeight - CornerRadius);

            StreamGeometry geometry = new StreamGeometry();

            using (StreamGeometryContext ctx = geometry.Open())
            {
                // The figure is filled and closed, so the last arc back to topLeftStart completes
                // the outline.
                ctx.BeginFigure(topLeftStart, true, true);

                PointCollection arrowPointCollection = new PointCollection
                {
                    arrowTopLeft,
                    arrowTopTop,
                    arrowTopRight,
                    topLetalRight
                };

                // Traces the top edge from left to right, rising to the tip and dropping back down
                // between the two corners.
                ctx.PolyLineTo(arrowPointCollection, true, true);

                // Each corner is a small clockwise arc of radius CornerRadius, and the 45 rotation
                // has no effect because both radii are equal. The path goes clockwise on screen:
                // down the right side, right to left along the bottom, then up the left side.
                ctx.ArcTo(
                    topRightAfterRightCorner,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);

                ctx.LineTo(rightBottomBeforeBottomCorner, true, true);

                ctx.ArcTo(
                    bottomEndLeft,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);

                ctx.LineTo(bottomEndRight, true, true);

                ctx.ArcTo(
                    leftEnd,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);

                ctx.LineTo(leftBottomAfterBottomCorner, true, true);

                ctx.ArcTo(
                    topLeftStart,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);
            }

            // Freezing makes the geometry immutable, which lets WPF skip change tracking; it is
            // built fresh on each render and never changed afterwards.
            geometry.Freeze();

            return geometry;
        }

        /// <summary>
        /// Mirrors the top-arrow outline: the body spans y from 0 to ActualHeight - 8 and the tip
        /// touches the bottom. The path starts at the bottom-right corner and runs right to left,
        /// so the arrow points go from bottomX + 10 to bottomX - 10. Example with width 100, height
        /// 50 and CornerRadius 4: the tip is at (50,50) and the base runs from (60,42) to (40,42).
        /// </summary>
        private StreamGeometry CreateStreamGeometryWithBottomArrow()
        {
            Size cornerRadiusSize = new Size(CornerRadius, CornerRadius);
            int arrowOffset = 8;

            double bottomX = ActualWidth / 2;
            if (ArrowStartPosition != 0)
                bottomX = ArrowStartPosition;

            Point bottomEndLeft = new Point(ActualWidth - CornerRadius, ActualHeight - arrowOffset);
            Point bottomEndRight = new Point(CornerRadius, ActualHeight - arrowOffset);

            Point arrowBottomLeft = new Point(bottomX + 10, ActualHeight - arrowOffset);
            Point arrowBottomBottom = new Point(bottomX, ActualHeight);
            Point arrowBottomRight = new Point(bottomX - 10, ActualHeight - arrowOffset);

            // The side edges stop CornerRadius above the body's bottom edge, for example at y = 38
            // for height 50 and radius 4.
            Point leftEnd = new Point(0, ActualHeight - CornerRadius - arrowOffset);
            Point leftEndAfterLeftCorner = new Point(0, CornerRadius);

            Point topEnd = new Point(CornerRadius, 0);
            Point topEndLeft = new Point(ActualWidth - CornerRadius, 0);

            Point topEndAfterRightCorner = new Point(ActualWidth, CornerRadius);
            Point rightEnd = new Point(ActualWidth, ActualHeight - CornerRadius - arrowOffset);

            StreamGeometry geometry = new StreamGeometry();

            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(bottomEndLeft, true, true);

                PointCollection arrowPointCollection = new PointCollection
                {
                    arrowBottomLeft,
                    arrowBottomBottom,
                    arrowBottomRight,
                    bottomEndRight
                };

                ctx.PolyLineTo(arrowPointCollection, true, true);

                // Corners are taken clockwise: bottom-left, top-left, top-right, then bottom-right
                // back to the start point.
                ctx.ArcTo(
                    leftEnd,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);

                ctx.LineTo(leftEndAfterLeftCorner, true, true);

                ctx.ArcTo(
                    topEnd,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);

                ctx.LineTo(topEndLeft, true, true);

                ctx.ArcTo(
                    topEndAfterRightCorner,
                    cornerRadiusSize,
                    45,
                    false,
                    SweepDirection.Clockwise,
                    true,
                    true);

                ctx.LineTo(rightEnd, true, true);

                ctx.ArcTo(
                    bottomEndLeft,
                    cornerRadiusSize, 
                    45,
                    false, 
                    SweepDirection.Clockwise, 
                    true, 
                    true);
            }

            geometry.Freeze();

            return geometry;
        }

        #endregion
    }
}
