/*
 * Sets the associated element's Cursor to a round brush cursor from RoundedCursorHelper. The
 * cursor is built when the element loads, and again whenever CursorRadius, Softness or HotspotIcon
 * changes while the behavior is attached. Both paths go through the virtual SetCursor and read
 * IsEnabled at that moment, so only those two events rebuild the cursor. Detaching removes the
 * Loaded handler but leaves the last cursor on the element.
 */
namespace Common.Cursors.Behaviors
{
    using System.Windows;
    using Common.Cursors.Enums;
    using Common.Cursors.Helpers;
    using Microsoft.Xaml.Behaviors;
    using CursorHotspotType = Common.Infrastructure.Enums.Cursors.HotspotType;

    /// <summary>
    /// Shows a round brush cursor of CursorRadius and Softness on the element, rebuilt whenever one
    /// of them changes. A disabled element keeps its own cursor.
    /// </summary>
    public class DynamicRoundCursorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Radius and softness both default to 0. They share a single change callback with
        /// HotspotIcon.
        /// </summary>
        public static readonly DependencyProperty CursorRadiusProperty =
            DependencyProperty.Register(nameof(CursorRadius), typeof(double), typeof(DynamicRoundCursorBehavior), new PropertyMetadata(0d, OnCursorPropertyChanged));

        public static readonly DependencyProperty SoftnessProperty =
            DependencyProperty.Register(nameof(Softness), typeof(double), typeof(DynamicRoundCursorBehavior), new PropertyMetadata(0d, OnCursorPropertyChanged));

        public static readonly DependencyProperty HotspotIconProperty =
            DependencyProperty.Register(nameof(HotspotIcon), typeof(HotspotType), typeof(DynamicRoundCursorBehavior), new PropertyMetadata(HotspotType.OuterCircleOnly, OnCursorPropertyChanged));

        public double CursorRadius
        {
            get => (double)this.GetValue(CursorRadiusProperty);
            set => this.SetValue(CursorRadiusProperty, value);
        }

        public double Softness
        {
            get => (double)this.GetValue(SoftnessProperty);
            set => this.SetValue(SoftnessProperty, value);
        }

        public HotspotType HotspotIcon
        {
            get => (HotspotType)this.GetValue(HotspotIconProperty);
            set => this.SetValue(HotspotIconProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // On Loaded, the cursor is built from the values current at that time. This covers
            // values set before the behavior was attached, when the change callback had no element
            // to update.
            this.AssociatedObject.Loaded += this.OnLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= this.OnLoaded;
            }
        }

        /// <summary>
        /// Both the load path and the property-change path enter here, so a subclass can override
        /// it. The base version passes the element to the non-virtual overload below.
        /// </summary>
        protected virtual void SetCursor(bool isEnabled, double radius, double softness, HotspotType hotspotIcon)
        {
            if (isEnabled)
            {
                this.SetCursor(this.AssociatedObject, radius, softness, hotspotIcon);
            }
        }

        protected void SetCursor(FrameworkElement element, double radius, double softness, HotspotType hotspotIcon)
        {
            if (element != null)
            {
                element.Cursor = RoundedCursorHelper.GetNewCursor(radius, softness, ToCursorHotspot(hotspotIcon), true);
            }
        }

        /// <summary>
        /// Only the splitter, plus and minus icons get their own hotspot drawing. OuterCircleOnly
        /// (the default) and any other value fall back to Selection.
        /// </summary>
        private static CursorHotspotType ToCursorHotspot(HotspotType hotspotIcon) => hotspotIcon switch
        {
            HotspotType.HorizontalSplitter => CursorHotspotType.Splitter,
            HotspotType.Plus => CursorHotspotType.Addition,
            HotspotType.Minus => CursorHotspotType.Subtraction,
            _ => CursorHotspotType.Selection,
        };

        private static void OnCursorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Changes made while nothing is attached are skipped here; OnLoaded picks them up
            // later.
            if (d is DynamicRoundCursorBehavior behavior && behavior.AssociatedObject != null)
            {
                behavior.SetCursor(behavior.AssociatedObject.IsEnabled, behavior.CursorRadius, behavior.Softness, behavior.HotspotIcon);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.SetCursor(this.AssociatedObject.IsEnabled, this.CursorRadius, this.Softness, this.HotspotIcon);
        }
    }
}
