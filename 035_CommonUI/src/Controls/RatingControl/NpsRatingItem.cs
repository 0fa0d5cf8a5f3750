/*
 * Renders a Border as an ellipse that fills its bounds and fits the child inside that ellipse.
 * OnRender paints Background with a one-unit BorderBrush outline clipped to the ellipse.
 * ArrangeOverride sizes the child to the square inscribed in it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UI.Controls.RatingControl;

public class NpsRatingItem : Border
{
    protected override void OnRender(DrawingContext context)
    {
        var centerX = ActualWidth / 2;
        var centerY = ActualHeight / 2;
        var point = new Point(centerX, centerY);
        var fillGeometry = new EllipseGeometry(point, centerX, centerY);
        var strokeGeometry = new EllipseGeometry(point, centerX, centerY);

        context.PushClip(fillGeometry);
        context.PushClip(strokeGeometry);

        context.DrawGeometry(Background, new Pen(BorderBrush, 1), strokeGeometry);
        context.DrawGeometry(Background, new Pen(BorderBrush, 0), fillGeometry);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var centerX = finalSize.Width / 2;
        var centerY = finalSize.Height / 2;
        // cos and sin of 45° are about 0.707, so a 100 by 100 item places the child from about
        // (14.6,14.6) to (85.4,85.4).
        var xShift = centerX * Math.Cos(Math.PI / 4);
        var yShift = centerY * Math.Sin(Math.PI / 4);
        var rect = new Rect(new Point(centerX - xShift, centerY - yShift), new Point(centerX + xShift, centerY + yShift));
        Child?.Arrange(rect);
        return finalSize;
    }
}
