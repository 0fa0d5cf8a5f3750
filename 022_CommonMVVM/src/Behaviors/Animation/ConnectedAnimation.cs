/*
 * Takes a bitmap of a source element at the screen's DPI scale and records the element's bounds
 * relative to the window content, then later flies that bitmap to a destination. Capture must run
 * while the source is still laid out. Start measures the destination, puts an Image in an adorner
 * over the window content, and animates a translate and a scale transform between the two
 * rectangles. Both rectangles are measured against window.Content as it is at each call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Common.MVVM.Behaviors.Animation
{
    /// <summary>
    /// A snapshot of a source element that flies from the source's bounds to a destination's
    /// bounds over the window content.
    /// </summary>
    public class ConnectedAnimation
    {
        private static readonly Duration AnimationDuration = new Duration(TimeSpan.FromMilliseconds(300));

        private readonly Window _window;
        private readonly ImageSource _snapshot;
        private readonly Rect _sourceBounds;

        private ConnectedAnimation(Window window, ImageSource snapshot, Rect sourceBounds)
        {
            _window = window;
            _snapshot = snapshot;
            _sourceBounds = sourceBounds;
        }

        internal static ConnectedAnimation Capture(Window window, FrameworkElement source)
        {
            // A zero-sized element would give an empty bitmap, and GetBounds later casts
            // window.Content to Visual, so either case returns null instead of an animation.
            if (source.ActualWidth <= 0 || source.ActualHeight <= 0 || !(window.Content is Visual))
            {
                return null;
            }

            var dpi = VisualTreeHelper.GetDpi(source);
            // The pixel size is the layout size times the DPI scale, rounded up. For example, a
            // 100.5 by 40 element at 150% becomes a 151 by 60 bitmap, since 150.75 rounds up to
            // 151, so the snapshot is not blurred on scaled screens.
            var bitmap = new RenderTargetBitmap(
                (int)Math.Ceiling(source.ActualWidth * dpi.DpiScaleX),
                (int)Math.Ceiling(source.ActualHeight * dpi.DpiScaleY),
                dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
            bitmap.Render(source);
            // Freezing makes the bitmap immutable before it becomes the Source of the Image built
            // in Start.
            bitmap.Freeze();

            return new ConnectedAnimation(window, bitmap, GetBounds(window, source));
        }

        /// <summary>
        /// Flies the snapshot to the element's own bounds; false when it cannot be shown.
        /// </summary>
        public bool TryStart(FrameworkElement destination)
        {
            return Start(destination, null);
        }

        /// <summary>
        /// Flies the snapshot to the destination image and calls onCompleted when it lands, or at
        /// once when it cannot be shown.
        /// </summary>
        public void SetDestination(FrameworkElement destination, FrameworkElement destinationImage, Action onCompleted)
        {
            if (!Start(destinationImage ?? destination, onCompleted))
            {
                onCompleted?.Invoke();
            }
        }

        /// <summary>
        /// Returns false with no side effects when the window content has no adorner layer or there
        /// is no destination. Otherwise the flight has begun, and onCompleted runs later from the X
        /// animation's Completed handler.
        /// </summary>
        private bool Start(FrameworkElement destination, Action onCompleted)
        {
            var content = _window.Content as UIElement;
            var adornerLayer = content == null ? null : AdornerLayer.GetAdornerLayer(content);
            if (adornerLayer == null || destination == null)
            {
                return false;
            }

            // The target is measured at start time, so the destination must already be laid out
            // inside the window content for TransformToAncestor to succeed.
            var target = GetBounds(_window, destination);
            var scale = new ScaleTransform();
            var translate = new TranslateTransform();
            // Scale comes before translate in the group, so the image is scaled about its top-left
            // corner, and the translate then places that corner at the animated X and Y.
            var transforms = new TransformGroup();
            transforms.Children.Add(scale);
            transforms.Children.Add(translate);
            // The image starts at the source's size, and Fill lets the scale transform stretch it
            // to a destination with a different aspect ratio.
            var image = new Image { Source = _snapshot, Stretch = Stretch.Fill, Width = _sourceBounds.Width, Height = _sourceBounds.Height, RenderTransform = transforms };
            var adorner = new SnapshotAdorner(content, image);
            adornerLayer.Add(adorner);

            var moveX = new DoubleAnimation(_sourceBounds.X, target.X, AnimationDuration);
            // Only the X animation reports the end; the other three share its duration, so
            // removing the adorner here ends the whole flight.
            moveX.Completed += (sender, args) =>
            {
                adornerLayer.Remove(adorner);
                onCompleted?.Invoke();
            };
            translate.BeginAnimation(TranslateTransform.XProperty, moveX);
            translate.BeginAnimation(TranslateTransform.YProperty, new DoubleAnimation(_sourceBounds.Y, target.Y, AnimationDuration));
            // For example, a 200-wide source flying to a 50-wide target scales X from 1 to 0.25.
            scale.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(1, GetScale(target.Width, _sourceBounds.Width), AnimationDuration));
            scale.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(1, GetScale(target.Height, _sourceBounds.Height), AnimationDuration));
            return true;
        }

        private static Rect GetBounds(Window window, FrameworkElement element)
        {
            var content = (Visual)window.Content;
            return element.TransformToAncestor(content).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
        }

        /// <summary>
        /// A zero-width or zero-height source gives a scale of 1 instead of dividing by zero.
        /// </summary>
        private static double GetScale(double target, double source) => source > 0 ? target / source : 1;

        /// <summary>
        /// Shows the flying snapshot above the window content.
        /// </summary>
        private class SnapshotAdorner : Adorner
        {
            private readonly UIElement _child;

            public SnapshotAdorner(UIElement adornedElement, UIElement child) : base(adornedElement)
            {
                _child = child;
                // The adorner takes no hit tests, so clicks during the flight reach the content
                // below.
                IsHitTestVisible = false;
                AddVisualChild(_child);
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index) => _child;

            protected override Size MeasureOverride(Size constraint)
            {
                _child.Measure(constraint);
                return constraint;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                _child.Arrange(new Rect(_child.DesiredSize));
                return finalSize;
            }
        }
    }
}
