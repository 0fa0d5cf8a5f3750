/*
 * Drag ghost: an adorner that draws a live VisualBrush copy of the dragged element and dims the
 * original to 35% opacity. CreateAdorner sizes the copy from the element's current RenderSize. The
 * constructor adds the adorner at once to the layer above the window content or the given parent.
 * OffsetLeft, OffsetTop and SetOffsets move the copy by asking the layer to update, which applies
 * the extra translation from GetDesiredTransform. RemoveSelf restores full opacity and detaches
 * the adorner.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Common.UI.Controls
{
    public class DragAdorner : Adorner
    {
        private const double ElementOpacity = 0.35;

        private Rectangle _child;

        private double _offsetLeft;
        private double _offsetTop;

        /// <summary>
        /// The size is read once here; later size changes of the item do not resize the copy.
        /// </summary>
        public static DragAdorner CreateAdorner(UIElement parent, UIElement item)
        {
            var size = item.RenderSize;
            return new DragAdorner(parent, item, size);
        }

        private DragAdorner( UIElement parent, UIElement adornedElement, Size size ) : base( adornedElement )
        {
            var brush = new VisualBrush( adornedElement );
            AdornedElement.Opacity = ElementOpacity;

            // IsHitTestVisible false keeps the copy from catching hit tests, so elements under the
            // pointer can still be found during the drag.
            var rectangle = new Rectangle
            {
                Fill = brush,
                Width = size.Width,
                Height = size.Height,
                IsHitTestVisible = false
            };

            _child = rectangle;

            var window = parent as Window;
            // A Window is the root of its visual tree, so the layer is looked up from its Content;
            // any other parent is used as given. An adorner layer must exist there, because Add is
            // called on the result directly.
            var adornerLayer = AdornerLayer.GetAdornerLayer( window?.Content as Visual ?? parent );
            adornerLayer.Add( this );
        }

        public void RemoveSelf()
        {
            AdornedElement.Opacity = 1;
            // Removal happens only while the adorner is still in a layer, so a second call does
            // nothing beyond resetting the opacity.
            var layer = Parent as AdornerLayer;
            if ( layer != null )
            {
                layer.Remove( this );
            }
        }

        /// <summary>
        /// The layer's own placement comes first, then the current offsets shift it: offsets (15,
        /// -8) move the copy 15 pixels right and 8 up.
        /// </summary>
        public override GeneralTransform GetDesiredTransform( GeneralTransform transform )
        {
            var result = new GeneralTransformGroup();
            result.Children.Add( base.GetDesiredTransform( transform ) );
            result.Children.Add( new TranslateTransform( _offsetLeft, _offsetTop ) );

            return result;
        }

        public double OffsetLeft
        {
            get { return _offsetLeft; }
            set
            {
                _offsetLeft = value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Update the vertical offset.
        /// </summary>
        public double OffsetTop
        {
            get { return _offsetTop; }
            set
            {
                _offsetTop = value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Update both the horizontal and vertical offsets.
        /// </summary>
        public void SetOffsets( double left, double top )
        {
            // Both fields are set before a single layer update, instead of the two updates the
            // property setters would cause.
            _offsetLeft = left;
            _offsetTop = top;
            UpdateLocation();
        }

        protected override Size MeasureOverride( Size constraint )
        {
            _child.Measure( constraint );
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride( Size finalSize )
        {
            _child.Arrange( new Rect( finalSize ) );
            return finalSize;
        }

        /// <summary>
        /// The Rectangle is the only visual child, so the index is not consulted.
        /// </summary>
        protected override Visual GetVisualChild( int index ) { return _child; }

        protected override int VisualChildrenCount { get { return 1; } }

        private void UpdateLocation()
        {
            var adornerLayer = Parent as AdornerLayer;
            adornerLayer?.Update( AdornedElement );
        }

        /// <summary>
        /// Renders the target into a 96-DPI Pbgra32 bitmap sized to its descendant bounds,
        /// truncated to whole pixels, and returns it as an ImageBrush: a fixed snapshot, unlike the
        /// live VisualBrush used in the constructor.
        /// </summary>
        private Brush CreateVisualSnapshot(Visual target)
        {

            var boundingRect = VisualTreeHelper.GetDescendantBounds(target);


            var bitmap = new RenderTargetBitmap((int)boundingRect.Width, (int)boundingRect.Height, 96, 96, PixelFormats.Pbgra32);


            var drawingVisual = new DrawingVisual();
            using (var context = drawingVisual.RenderOpen())
            {
                var visualBrush = new VisualBrush(target);
                context.DrawRectangle(visualBrush, null,
                    new Rect(new Point(), boundingRect.Size));
            }
            bitmap.Render(drawingVisual);


            return new ImageBrush(bitmap);
        }


    }
}
