/*
 * Derives the cursor angle from the transform between the attached element and the application's
 * main window, starting from InitialCursorAngle and subtracting the element's rotation; any change
 * to InitialCursorAngle rebuilds the cursor.
 */
namespace Common.Cursors.Behaviors.Cursors
{
    using System.Windows;
    using Common.Infrastructure.Extensions;

    public class ResizeRotateCursorBehavior : BaseRotateCursorBehavior
    {
        public static readonly DependencyProperty InitialCursorAngleProperty =
            DependencyProperty.Register("InitialCursorAngle", typeof(double), typeof(ResizeRotateCursorBehavior), new PropertyMetadata(0d, OnInitialCursorAngle));

        public double InitialCursorAngle
        {
            get => (double)this.GetValue(InitialCursorAngleProperty);
            set => this.SetValue(InitialCursorAngleProperty, value);
        }

        private static void OnInitialCursorAngle(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ResizeRotateCursorBehavior behavior = d as ResizeRotateCursorBehavior;
            behavior?.RotateCursor();
        }

        protected override double GetAngle()
        {
            double angle = 0;
            Window mainWindow = Application.Current.MainWindow;
            // Prefers the attached element and falls back to RotatoryElement.
            FrameworkElement element = this.AssociatedObject ?? this.RotatoryElement;
            // Returns 0 when there is no main window, the element is not inside it, or the
            // transform is not a MatrixTransform.
            if (mainWindow != null && element.IsDescendantOf(mainWindow) && element.TransformToAncestor(mainWindow) is System.Windows.Media.MatrixTransform matrixTransform)
            {
                double currentAngle = matrixTransform.Matrix.GetAngleInDegrees();
                double flip = matrixTransform.Matrix.GetFlip();
                // Example: InitialCursorAngle 45 and a matrix angle of 30 give 15 with a flip of
                // 1, and -15 with a flip of -1.
                angle = (this.InitialCursorAngle - currentAngle) * flip;
            }

            return angle;
        }
    }
}
