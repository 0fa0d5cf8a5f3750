/*
 * Adorner that shows a placeholder object at half opacity over a control, offset by the control's
 * left and top margin plus padding. It ignores hit testing so clicks reach the control beneath,
 * and its visibility follows the control's IsVisible through a binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Common.UI.Controls.Placeholders
{
    class PlaceholderPresenter : Adorner
    {
        private readonly ContentPresenter _contentPresenter;
        public PlaceholderPresenter(UIElement adornedElement, object placeholder) : base(adornedElement)
        {
            // The adorned element must be a Control; any other element throws an
            // InvalidCastException here.
            var control = (Control)adornedElement;
            IsHitTestVisible = false;

            _contentPresenter = new ContentPresenter
            {
                Content = placeholder,
                Opacity = 0.5,
                Margin = new Thickness(
                    control.Margin.Left + control.Padding.Left,
                    control.Margin.Top + control.Padding.Top,
                    0, 0)
            };

            var binding = new Binding("IsVisible")
            {
                Source = adornedElement,
                Converter = new BooleanToVisibilityConverter()
            };
            
            SetBinding(VisibilityProperty, binding);
        }
        protected override int VisualChildrenCount => 1;

        protected override ContentPresenter GetVisualChild(int index)
        {
            return _contentPresenter;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The presenter is given the whole adorner area; its margin alone supplies the offset.
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
