/*
 * Sets the rotation of a cursor shown over an element to the sum of two bound angles, kept or
 * negated by a flip factor taken from the element's transform up to the application's main window.
 * Changing InitialCursorAngle asks the base behavior to re-rotate the cursor, and the base class
 * reads the result through the GetAngle override.
 */
using System.Windows;
using System.Windows.Media;
using Common.Cursors.Behaviors.Cursors;
using Common.UI.Extensions;

namespace Common.UI.Behaviors.Cursors
{
    public class ResizeRotateCursorBehavior : BaseRotateCursorBehavior
    {
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
            nameof(Angle), typeof(double), typeof(ResizeRotateCursorBehavior),
            new(default(double)));

        public double Angle
        {
            get => (double) GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        public static readonly DependencyProperty InitialCursorAngleProperty = DependencyProperty.Register(
            nameof(InitialCursorAngle), typeof(double), typeof(ResizeRotateCursorBehavior),
            new(default(double), OnInitialCursorAngle));

        public double InitialCursorAngle
        {
            get => (double) GetValue(InitialCursorAngleProperty);
            set => SetValue(InitialCursorAngleProperty, value);
        }

        private static void OnInitialCursorAngle(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResizeRotateCursorBehavior behavior)
            {
                behavior.RotateCursor();
            }
        }

        protected override double GetAngle()
        {
            var flip = GetFlip();
            // For example, InitialCursorAngle 45 and Angle 30 with a flip of -1 give -75.
            var angle = (InitialCursorAngle + Angle) * flip;

            return angle;
        }

        private double GetFlip()
        {
            var mainWindow = Application.Current.MainWindow;
            var element = AssociatedObject;
            var matrix = new Matrix();

            // TransformToAncestor throws when the window is not an ancestor, so this check leaves
            // detached elements and elements in other windows on the identity matrix.
            if (mainWindow != null && element.IsDescendantOf(mainWindow))
            {
                if (element.TransformToAncestor(mainWindow) is MatrixTransform transform)
                {
                    // Any other transform type also leaves the identity matrix in place.
                    matrix = transform.Matrix;
                }
            }

            var flip = matrix.GetFlip();

            return flip;
        }
    }
}
