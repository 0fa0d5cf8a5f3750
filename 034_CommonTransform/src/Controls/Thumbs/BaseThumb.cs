/*
 * Thumb base that registers a bubbling routed event for frame changes and gives subclasses helpers
 * to raise it with a drag offset and a size. Because the event bubbles, a parent element can
 * listen once for the moves and resizes of every derived thumb inside it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Common.Transform.Controls.Events;

namespace Common.Transform.Controls.Thumbs
{
    public class BaseThumb : Thumb
    {
        /// <summary>
        /// Registered once for the type; bubble routing carries it up through the thumb's
        /// ancestors.
        /// </summary>
        public static readonly RoutedEvent PositionChangedEvent = EventManager.RegisterRoutedEvent(nameof(PositionChanged),
            RoutingStrategy.Bubble, typeof(FrameChangedEventHandler), typeof(BaseThumb));

        public event FrameChangedEventHandler PositionChanged
        {
            add => AddHandler(PositionChangedEvent, value);
            remove => RemoveHandler(PositionChangedEvent, value);
        }

        /// <summary>
        /// Convenience overload that packs the two offsets into a Point.
        /// </summary>
        protected void RaisePositionChanged(double dragX, double dragY, Size newSize)
        {
            RaisePositionChanged(new Point(dragX, dragY), newSize);
        }

        protected void RaisePositionChanged(Point dragDelta, Size newSize)
        {
            // Flip is left null here.
            var eventArgs = new FrameChangedEventArgs(PositionChangedEvent, this, 
                dragDelta, newSize);
            RaiseEvent(eventArgs);
        }
    }
}
