/*
 * Derives the cursor angle from the mouse position relative to the center of an element, offset by
 * RotationAngle and mirrored by the signs of GridScaleX and GridScaleY. Each of these three
 * properties rebuilds the cursor when it changes, and the base class also rebuilds on load and on
 * mouse movement.
 */
namespace Common.Cursors.Behaviors.Cursors
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    public sealed class RotatingCursorBehavior : BaseRotateCursorBehavior
    {
        public static readonly DependencyProperty RotationAngleProperty = DependencyProperty.Register(
                                                                            "RotationAngle",
                                                                            typeof(double),
                                                                            typeof(RotatingCursorBehavior),
                                                                            new PropertyMetadata(0.0, OnRotationAnglePropertyChanged));

        /// <summary>
        /// Only the sign of each grid scale is read. A negative value mirrors the result, and zero
        /// gives a Math.Sign of 0, which drops the term it multiplies.
        /// </summary>
        public static readonly DependencyProperty GridScaleXProperty = DependencyProperty.Register(
                                                                                "GridScaleX",
                                                                                typeof(double),
                                                                                typeof(RotatingCursorBehavior),
                                                                                new PropertyMetadata(1.0, OnGridXPropertyChanged));

        public static readonly DependencyProperty GridScaleYProperty = DependencyProperty.Register(
                                                                                "GridScaleY",
                                                                                typeof(double),
                                                                                typeof(RotatingCursorBehavior),
                                                                                new PropertyMetadata(1.0, OnGridScaleYPropertyChanged));

        public double RotationAngle
        {
            private get { return (double)this.GetValue(RotationAngleProperty); }
            set { this.SetValue(RotationAngleProperty, value); }
        }

        public double GridScaleX
        {
            get { return (double)this.GetValue(GridScaleXProperty); }
            set { this.SetValue(GridScaleXProperty, value); }
        }

        public double GridScaleY
        {
            get { return (double)this.GetValue(GridScaleYProperty); }
            set { this.SetValue(GridScaleYProperty, value); }
        }

        private static void OnGridXPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            RotatingCursorBehavior behavior = dp as RotatingCursorBehavior;
            behavior?.RotateCursor();
        }

        private static void OnGridScaleYPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            RotatingCursorBehavior behavior = dp as RotatingCursorBehavior;
            behavior?.RotateCursor();
        }

        private static void OnRotationAnglePropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            RotatingCursorBehavior behavior = dp as RotatingCursorBehavior;
            behavior?.RotateCursor();
        }

        protected override double GetAngle()
        {
            // RotatoryElement wins when it is set, and Mouse.GetPosition then gives coordinates in
            // that element's space.
            FrameworkElement element = this.RotatoryElement ?? this.AssociatedObject;

            Point mousePosition = Mouse.GetPosition(element);
            // Moves the origin to the element's center. Y grows downward, so a negative Y means
            // the mouse is above the center.
            mousePosition.Offset(-element.ActualWidth / 2, -element.ActualHeight / 2);

            int signX = Math.Sign(this.GridScaleX);
            int signY = Math.Sign(this.GridScaleY);
            // A Y of exactly zero takes the first branch, which avoids the division X / Y and uses
            // a fixed 90 for the arctangent term.
            double angle = (Math.Abs(mousePosition.Y) < double.Epsilon)
                               ? (signY * this.RotationAngle) - (signX * 90)
                               : (signY * this.RotationAngle) - (signX * Math.Atan(mousePosition.X / mousePosition.Y) * 180 / Math.PI);

            // A negative GridScaleY reflects the angle about 90 degrees before the lower-half
            // adjustment below.
            if (signY < 0)
            {
                angle = 180 - angle;
            }

            // Example with RotationAngle 0 and both scales 1: the mouse 10 right and 10 above
            // center gives Atan(-1) = -45 degrees, so 45 is returned. The mouse 10 right and 10
            // below gives -45, which becomes -225 after this step.
            if (mousePosition.Y >= 0)
            {
                angle = angle - 180;
            }

            return angle;
        }
    }
}
