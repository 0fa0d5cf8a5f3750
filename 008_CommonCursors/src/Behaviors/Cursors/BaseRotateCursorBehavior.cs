/*
 * Sets the attached element's cursor to a rotated copy of the bitmap chosen by the Cursor
 * property. Loaded, MouseEnter and MouseMove all call RotateCursor. RotateCursor asks the subclass
 * for an angle through GetAngle, fetches the bitmap (cached per behavior) and its hotspot from
 * CursorHelper, and assigns the cursor built by CursorHelper.GetNewCursor. Changing Cursor clears
 * the cached image and rebuilds at once, so the cache always matches the current enum value.
 */
namespace Common.Cursors.Behaviors.Cursors
{
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Xaml.Behaviors;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Common.Cursors.Enums;
    using Common.Cursors.Helpers;

    public abstract class BaseRotateCursorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Registered under the name "Cursor". The change callback clears the cached image before
        /// rotating, because GetCursorImage returns a cached image without checking which enum
        /// value it came from.
        /// </summary>
        public static readonly DependencyProperty CursorImageProperty =
            DependencyProperty.Register("Cursor", typeof(CursorEnum), typeof(BaseRotateCursorBehavior), new PropertyMetadata((dp, args) => OnCursorPropertyChanged(dp, args)));

        /// <summary>
        /// Optional element that subclasses can measure the angle from. It has no change callback,
        /// so setting it takes effect only on the next load, mouse event or property-triggered
        /// rebuild.
        /// </summary>
        public static readonly DependencyProperty RotatoryElementProperty =
            DependencyProperty.Register("RotatoryElement", typeof(FrameworkElement), typeof(BaseRotateCursorBehavior));

        /// <summary>
        /// Origin of the drawing rectangle: the image is placed at (0, 0) with the bitmap's own
        /// width and height.
        /// </summary>
        private static readonly Point ImageRectLocation = new Point(0, 0);

        /// <summary>
        /// Set on the first lookup that returns a bitmap. Later calls return it directly without
        /// looking up again until Cursor changes.
        /// </summary>
        private ImageDrawing _cursorImage;

        public CursorEnum Cursor
        {
            private get => (CursorEnum)this.GetValue(CursorImageProperty);
            set => this.SetValue(CursorImageProperty, value);
        }

        public FrameworkElement RotatoryElement
        {
            protected get => (FrameworkElement)this.GetValue(RotatoryElementProperty);
            set => this.SetValue(RotatoryElementProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.OnLoad;
            this.AssociatedObject.MouseEnter += this.OnAssociatedObjectMouseEnterOrMove;
            this.AssociatedObject.MouseMove += this.OnAssociatedObjectMouseEnterOrMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= this.OnLoad;
                this.AssociatedObject.MouseEnter -= this.OnAssociatedObjectMouseEnterOrMove;
                this.AssociatedObject.MouseMove -= this.OnAssociatedObjectMouseEnterOrMove;
            }
        }

        protected abstract double GetAngle();

        /// <summary>
        /// Shared entry point for events and property callbacks. It does nothing before attachment,
        /// so property changes made earlier have no effect until a load or mouse event.
        /// </summary>
        protected void RotateCursor()
        {
            if (this.AssociatedObject != null)
            {
                double angle = this.GetAngle();

                this.SetCursor(angle);
            }
        }

        /// <summary>
        /// Leaves the element's current cursor untouched when no bitmap exists for Cursor.
        /// Otherwise it builds a new cursor object on every call, which includes every mouse move.
        /// </summary>
        private void SetCursor(double angle)
        {
            ImageDrawing imageDrawing = this.GetCursorImage(this.Cursor);
            if (imageDrawing != null)
            {
                var hotspot = CursorHelper.Instance.GetCursorHotspot(this.Cursor);
                this.AssociatedObject.Cursor = CursorHelper.GetNewCursor(imageDrawing, angle, hotspot);
            }
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            this.RotateCursor();
        }

        private void OnAssociatedObjectMouseEnterOrMove(object sender, MouseEventArgs e)
        {
            this.RotateCursor();
        }

        private static void OnCursorPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            BaseRotateCursorBehavior behavior = dp as BaseRotateCursorBehavior;
            if (behavior != null)
            {
                behavior._cursorImage = null;
            }

            behavior?.RotateCursor();
        }

        /// <summary>
        /// Returns the cached image when one is present. A null bitmap is not cached, so a later
        /// call looks the bitmap up again.
        /// </summary>
        private ImageDrawing GetCursorImage(CursorEnum cursor)
        {
            if (this._cursorImage != null)
            {
                return this._cursorImage;
            }

            BitmapSource bitmapSource = CursorHelper.Instance.GetCursorBitmapSource(cursor);
            if (bitmapSource != null)
            {
                this._cursorImage = new ImageDrawing { Rect = new Rect(ImageRectLocation.X, ImageRectLocation.Y, bitmapSource.Width, bitmapSource.Height), ImageSource = bitmapSource };
                return this._cursorImage;
            }

            return null;
        }
    }
}
