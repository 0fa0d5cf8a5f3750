/*
 * Moves the item held in the DataContext across a Canvas as the thumb is dragged. It then reports
 * the offset and the item's size through the position changed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Common.Transform.Controls.Thumbs
{
    internal class MoveThumb : BaseThumb
    {
        public MoveThumb()
        {
            DragDelta += MoveThumb_DragDelta;
        }
        
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Nothing happens when the DataContext is not a ContentControl.
            var element = DataContext as ContentControl;
            if (element == null)
            {
                return;
            }

            // The drag offset is mapped through the item's RenderTransform before it is added, so
            // a rotated or scaled item moves along its transformed axes.
            var point = element.RenderTransform.Transform(new Point(e.HorizontalChange, e.VerticalChange));
            // Canvas.Left and Top must already be set on the item; an unset value reads as NaN.
            var x = Canvas.GetLeft(element) + point.X;
            var y = Canvas.GetTop(element) + point.Y;
            Canvas.SetLeft(element, x);
            Canvas.SetTop(element, y);
            RaisePositionChanged(point, new Size(element.Width, element.Height));
        }
    }
}
