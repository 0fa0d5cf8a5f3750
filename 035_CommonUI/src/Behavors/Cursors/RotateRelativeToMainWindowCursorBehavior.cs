using System.Windows;
using System.Windows.Input;
using Common.Cursors.Behaviors.Cursors;
using Common.UI.Helpers;

namespace Common.UI.Behavors.Cursors
{
    /// <summary>
    /// Поворот курсора относительно центральной точки главного окна
    /// </summary>
    public class RotateRelativeToMainWindowCursorBehavior : BaseRotateCursorBehavior
    {
        protected override double GetAngle()
        {
            Window mainWindow = Application.Current.MainWindow;

            // Without a main window, or for an element outside it, the angle stays 0.
            double angle = 0;
            var rotatableElement = RotatoryElement ?? AssociatedObject;
            if (mainWindow != null && rotatableElement.IsDescendantOf(mainWindow))
            {
                Point mousePoint = Mouse.GetPosition(mainWindow);
                // Vector from the mouse to the element's top-left corner in main-window
                // coordinates.
                Vector vec = rotatableElement.TransformToAncestor(mainWindow).Transform(new Point(0, 0)) - mousePoint;

                angle = (90 - Vector.AngleBetween(vec, PointsHelper.HorizontalVector));
            }

            return angle;
        }
    }
}
