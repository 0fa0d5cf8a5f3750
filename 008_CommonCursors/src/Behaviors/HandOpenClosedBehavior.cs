/*
 * Shows an open-hand cursor on the attached element and a closed hand while the left button is
 * held or a Thumb is being dragged. The open hand is set on attach and again on Loaded. Loaded is
 * also where the press and release handlers are subscribed, and detaching removes them along with
 * the Loaded handler.
 */
namespace Common.Cursors.Behaviors
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Microsoft.Xaml.Behaviors;
    using Common.Cursors.Helpers;

    public class HandOpenClosedBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += OnLoaded;

            AssociatedObject.Cursor = CursorHelper.Instance.HandOpen;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            FrameworkElement assignmentObject = AssociatedObject;

            if (assignmentObject != null)
            {
                assignmentObject.Loaded -= OnLoaded;

                // Mirrors the choice made in OnLoaded, so the same pair of handlers that was added
                // is removed.
                if (assignmentObject is Thumb thumb)
                {
                    thumb.DragStarted -= this.OnThumbDragStarted;
                    thumb.DragCompleted -= this.OnThumbDragCompleted;
                }
                else
                {
                    assignmentObject.MouseLeftButtonDown -= this.OnMouseLeftButtonDown;
                    assignmentObject.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Cursor = CursorHelper.Instance.HandOpen;
            // A Thumb reports drags through DragStarted and DragCompleted, so it uses those
            // instead of the left button events.
            if (AssociatedObject is Thumb thumb)
            {
                thumb.DragStarted += this.OnThumbDragStarted;
                thumb.DragCompleted += this.OnThumbDragCompleted;
            }
            else
            {
                AssociatedObject.MouseLeftButtonDown += this.OnMouseLeftButtonDown;
                AssociatedObject.MouseLeftButtonUp += this.OnMouseLeftButtonUp;
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, true);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, false);
        }

        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, true);
        }

        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, false);
        }

        /// <summary>
        /// Sets the cursor on the sender, which is the attached element for every subscription
        /// here. Senders that are not a FrameworkElement are ignored.
        /// </summary>
        private void SetHandOpenClosedCursor(object sender, bool isHandOpen)
        {
            if (sender is FrameworkElement element)
            {
                element.Cursor = isHandOpen ? CursorHelper.Instance.HandOpen : CursorHelper.Instance.HandClosed;
            }
        }
    }
}
