/*
 * Overlays a static snapshot of an element: the constructor renders the adorned element once into
 * a frozen bitmap at the screen's device scale. OnRender draws that bitmap over the adorner layer,
 * sized by StretchMode. The adorner tracks its visual parent's SizeChanged event and redraws on
 * each resize, always from the same snapshot. Because it is not hit-test visible, mouse input
 * passes through to the elements below.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.UI.Helpers
{
    internal class BitmapRenderAdorner : Adorner
    {
        private RenderTargetBitmap _bitmap;

        public Stretch StretchMode { get; set; } = Stretch.Fill;

        public BitmapRenderAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            this.IsHitTestVisible = false;
            UseLayoutRounding = true;
            this.VisualTextRenderingMode = TextRenderingMode.ClearType;
            this.VisualClearTypeHint = ClearTypeHint.Enabled;

            // The snapshot is taken only when the element has a non-zero size; otherwise _bitmap
            // stays null and OnRender draws nothing.
            if (((Vector)AdornedElement.RenderSize).LengthSquared > 0)
            {
                Size actualSize = AdornedElement.RenderSize;
                PresentationSource source = PresentationSource.FromVisual(this.AdornedElement);
                // M11 and M22 are the device scale factors, for example 1.5 at 144 DPI.
                double dpiX = source.CompositionTarget.TransformToDevice.M11;
                double dpiY = source.CompositionTarget.TransformToDevice.M22;

                // A 200x100 element at a scale of 1.5 becomes 300x150 pixels at 144 DPI, so the
                // bitmap's size in device-independent units is still 200x100.
                this._bitmap = new RenderTargetBitmap((int)(actualSize.Width * dpiX), (int)(actualSize.Height * dpiY), 96 * dpiX, 96 * dpiY, PixelFormats.Default);
                this._bitmap.Render(this.AdornedElement);
                // Freezing makes the bitmap immutable, so each redraw reuses it unchanged.
                this._bitmap.Freeze();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_bitmap != null)
            {
                AdornerLayer parent = this.Parent as AdornerLayer;
                if (parent != null)
                {
                    drawingContext.DrawImage(_bitmap, GetRenderRect(parent.RenderSize));
                }
            }
        }

        private Rect GetRenderRect(Size targetSize)
        {
            Rect rect = new Rect();
            // _bitmap.Width and Height are device-independent sizes, the same units as targetSize.
            double widthRatio = targetSize.Width / _bitmap.Width;
            double heightRatio = targetSize.Height / _bitmap.Height;
            double scale;

            switch (StretchMode)
            {
                case Stretch.Fill:
                    rect = new Rect(0, 0, targetSize.Width, targetSize.Height);
                    break;
                // For a 400x400 target and a 200x100 bitmap, the ratios are 2 and 4, and the
                // minimum gives 400x200.
                case Stretch.Uniform:
                    scale = Math.Min(widthRatio, heightRatio);
                    rect = new Rect(0, 0, _bitmap.Width * scale, _bitmap.Height * scale);
                    break;
                // In the same case, the maximum gives 800x400, drawn from the origin and running
                // past the target.
                case Stretch.UniformToFill:
                    scale = Math.Max(widthRatio, heightRatio);
                    rect = new Rect(0, 0, _bitmap.Width * scale, _bitmap.Height * scale);
                    break;
                case Stretch.None:
                    rect = new Rect(0, 0, _bitmap.Width, _bitmap.Height);
                    break;
            }

            return rect;
        }

        /// <summary>
        /// Moving the SizeChanged handler from the old parent to the new one keeps exactly one
        /// subscription.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            FrameworkElement oldFrameworkElement = oldParent as FrameworkElement;
            if (oldFrameworkElement != null)
            {
                oldFrameworkElement.SizeChanged -= OnParentSizeChanged;
            }

            FrameworkElement newFrameworkElement = this.VisualParent as FrameworkElement;
            if (newFrameworkElement != null)
            {
                newFrameworkElement.SizeChanged += OnParentSizeChanged;
            }
        }

        private void OnParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            InvalidateVisual();
        }
    }
}
