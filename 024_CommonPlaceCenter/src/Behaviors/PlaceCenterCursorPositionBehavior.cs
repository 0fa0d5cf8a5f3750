/*
 * Attaches to a framework element and gives it a cursor drawn from CursorImage, then reports where
 * the user left-clicks as a point measured from the element's center. OnAttached subscribes to
 * Loaded, which builds the cursor, and to MouseLeftButtonDown, which computes the click position.
 * That position is scaled by ImageWidth and ImageHeight into a range of -100 to 100 on each axis
 * and stored in CursorPosition for bindings to read. CursorImage must be set before the element
 * loads, and the image sizes must be nonzero before the first click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;
using Common.Cursors.Management;
using Point = System.Windows.Point;

namespace Common.PlaceCenter.Behaviors
{
    /// <summary>
    /// The behavior to determine the current mouse position in a label image.
    /// </summary>
    /// <remarks>
    /// This class only works, if the associated <see cref="FrameworkElement"/> is centered in its parent.
    /// This is for example the case, if it is inside of a <see cref="Viewbox.Child"/>.
    /// </remarks>
    public class PlaceCenterCursorPositionBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty CursorImageProperty =
            DependencyProperty.Register(nameof(CursorImage), typeof(Image), typeof(PlaceCenterCursorPositionBehavior),
                new PropertyMetadata());

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(nameof(ImageHeight), typeof(double), typeof(PlaceCenterCursorPositionBehavior),
                new PropertyMetadata(0.0));

        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register(nameof(ImageWidth), typeof(double), typeof(PlaceCenterCursorPositionBehavior),
                new PropertyMetadata(0.0));

        public static readonly DependencyProperty CursorPositionProperty =
            DependencyProperty.Register(nameof(CursorPosition), typeof(Point), typeof(PlaceCenterCursorPositionBehavior),
                new PropertyMetadata());

        /// <summary>
        /// The image of the PlaceCenter cursor.
        /// </summary>
        public Image CursorImage
        {
            private get => (Image)GetValue(CursorImageProperty);
            set => SetValue(CursorImageProperty, value);
        }

        /// <summary>
        /// The height of the label image without any margin.
        /// </summary>
        public double ImageHeight
        {
            private get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        /// <summary>
        /// The width of the label image without any margin.
        /// </summary>
        public double ImageWidth
        {
            private get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        /// <summary>
        /// The current cursor position relative to the image center.
        /// </summary>
        /// <remarks>
        /// This property is updated on click only.
        /// </remarks>
        public Point CursorPosition
        {
            get => (Point)GetValue(CursorPositionProperty);
            set => SetValue(CursorPositionProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.MouseLeftButtonDown += OnAssociatedObjectMouseDown;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SetPlaceCenterCursor();
        }

        /// <summary>
        /// Unhooks the same two handlers added in OnAttached so the element no longer holds a
        /// reference to this behavior.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.Loaded -= OnLoaded;
                AssociatedObject.MouseLeftButtonDown -= OnAssociatedObjectMouseDown;
            }
        }

        private void OnAssociatedObjectMouseDown(object sender, MouseEventArgs e)
        {
            SetCurrentCursorPosition();
        }

        /// <summary>
        /// The mouse is read when the handler runs, so the stored point is the press location;
        /// nothing updates it while the mouse moves.
        /// </summary>
        private void SetCurrentCursorPosition()
        {
            var mousePosition = Mouse.GetPosition(AssociatedObject);
            // Moves the origin from the element's top-left corner to its center. For example, in
            // an element 200 wide, a click at x 150 becomes 50.
            mousePosition.Offset(-AssociatedObject.ActualWidth / 2, -AssociatedObject.ActualHeight / 2);
            TranslateIntoRelativeCoordinateSystem(ref mousePosition);
            CursorPosition = mousePosition;
        }

        /// <summary>
        /// Runs once on Loaded, so the cursor reflects the CursorImage set at that moment. Changing
        /// CursorImage later does not rebuild the cursor.
        /// </summary>
        private void SetPlaceCenterCursor()
        {
            // Without a Source the element keeps its existing cursor. CursorImage itself is
            // dereferenced here, so it must be set.
            if (CursorImage.Source != null)
            {
                var centerX = CursorImage.Width / 2;
                var centerY = CursorImage.Height / 2;
                var centerPoint = new Point(centerX, centerY);

                var imageDrawing = new ImageDrawing
                {
                    Rect = new Rect(0, 0, CursorImage.Width, CursorImage.Height),
                    ImageSource = CursorImage.Source
                };

                // Shifts the drawing left and up by half the image size so the image's center sits
                // at the drawing origin.
                var matrix = Matrix.Identity;
                matrix.OffsetX = -centerPoint.X;
                matrix.OffsetY = -centerPoint.Y;

                var transform = new MatrixTransform(matrix);

                var dg = new DrawingGroup();
                dg.Children.Add(imageDrawing);
                dg.Transform = transform;

                AssociatedObject.Cursor = CustomCursor.CreateCursorFromDrawing(dg, default);
            }
        }

        /// <summary>
        /// Maps a center-relative point so that half the image size maps to 100, then clamps each
        /// axis to the range -100 to 100.
        /// </summary>
        private void TranslateIntoRelativeCoordinateSystem(ref Point point)
        {
            // With ImageWidth 400, x 100 gives 100 * 200 / 400 = 50, and x 300 gives 150, which is
            // clamped to 100.
            point.X = Math.Min(Math.Max(-100, point.X * 200 / ImageWidth), 100);
            point.Y = Math.Min(Math.Max(-100, point.Y * 200 / ImageHeight), 100);
        }
    }
}
