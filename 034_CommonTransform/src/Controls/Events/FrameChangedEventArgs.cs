/*
 * Carries a frame change through a routed event: the drag offset, the resulting size and optional
 * flip information, together with the delegate that handles it.
 */
using System.Windows;
using Common.Transform.Models;

namespace Common.Transform.Controls.Events
{
    public class FrameChangedEventArgs : RoutedEventArgs
    {
        public Point DragDelta { get; }
        public Size NewSize { get; }
        public FlipInfo Flip { get; }
        
        /// <summary>
        /// The sender becomes the routed event source; flip defaults to null, and neither raise
        /// helper in BaseThumb supplies it.
        /// </summary>
        public FrameChangedEventArgs(RoutedEvent positionChangedEvent, object sender, 
            Point dragDelta, Size newSize, FlipInfo flip = null) 
            : base(positionChangedEvent, sender)
        {
            DragDelta = dragDelta;
            NewSize = newSize;
            Flip = flip;
        }
    }

    public delegate void FrameChangedEventHandler(object sender, FrameChangedEventArgs e);
}
