namespace Common.Cursors.Behaviors.Cursors
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Common.Infrastructure.Helpers;

    /// <summary>
    /// Вращает курсор относительно горизонтали основного окна
    /// </summary>
    public class RotateRelativeToMainWindowCursorBehavior : BaseRotateCursorBehavior
    {
        /// <summary>
        /// Points the cursor along the line from the mouse to the element's top-left corner,
        /// measured in main-window coordinates. Returns 0 while there is no main window or the
        /// element is not inside it.
        /// </summary>
        protected override double GetAngle()
        {
            Window window = System.Windows.Application.Current.MainWindow;

            double angle = 0;
            FrameworkElement element = this.RotatoryElement ?? this.AssociatedObject;
            if (window != null && element.IsDescendantOf(window))
            {
                var posMouse = Mouse.GetPosition(window);
                Vector vector = element.TransformToAncestor(window).Transform(new Point(0, 0)) - posMouse;

                angle = 90 - Vector.AngleBetween(vector, PointsHelper.HorizontalVector);
            }

            return angle;
        }
    }
}
