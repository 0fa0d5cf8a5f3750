/*
 * Supplies the angle that a base cursor-rotation behavior applies. The angle is the sum of an
 * initial angle and a bound angle, multiplied by a factor taken from the attached element's
 * transform to the main window. A change to InitialCursorAngle rotates the cursor again at once
 * through the base class.
 */
using System.Windows;
using System.Windows.Media;
using Common.Cursors.Behaviors.Cursors;
using Common.UI.Extensions;

namespace Common.UI.Behavors.Cursors
{
    /// <summary>
    /// Поворот курсора относительно изменения размера
    /// </summary>
    public class ResizeRotateCursorBehavior : BaseRotateCursorBehavior
    {
        /// <summary>
        /// Угол поворота
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
            "Angle", typeof(double), typeof(ResizeRotateCursorBehavior), new PropertyMetadata(0.0d));

        public double Angle
        {
            get => (double)GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        /// <summary>
        /// Начальный угол поворота курсора (когда, например, курсор на границе раздела)
        /// </summary>
        public static readonly DependencyProperty InitialCursorAngleProperty = DependencyProperty.Register(
            "InitialCursorAngle", typeof(double), typeof(ResizeRotateCursorBehavior),
            new PropertyMetadata(0.0d, OnInitialCursorAngle));

        public double InitialCursorAngle
        {
            get => (double)GetValue(InitialCursorAngleProperty);
            set => SetValue(InitialCursorAngleProperty, value);
        }

        /// <summary>
        /// Angle has no change callback, so a new Angle is only read the next time GetAngle is
        /// called.
        /// </summary>
        private static void OnInitialCursorAngle(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ResizeRotateCursorBehavior resizeRotateCursorBehavior)
            {
                resizeRotateCursorBehavior.RotateCursor();
            }
        }

        protected override double GetAngle()
        {
            double flip = GetFlip();
            // E.g. InitialCursorAngle 45 and Angle 30 give 75, which is then multiplied by the
            // flip factor.
            return (InitialCursorAngle + Angle) * flip;
        }

        private double GetFlip()
        {
            Window app = Application.Current.MainWindow;
            FrameworkElement element = AssociatedObject;

            // A default Matrix is the identity, and it stays in use when there is no main window,
            // the element lies outside it, or the transform to it is not a MatrixTransform.
            Matrix transformDepth = new Matrix();
            bool isParent = app != null && element.IsDescendantOf(app);
            if (isParent)
            {
                if (element.TransformToAncestor(app) is MatrixTransform matrixTransform)
                {
                    transformDepth = matrixTransform.Matrix;
                }
            }

            return transformDepth.GetFlip();
        }
    }
}
