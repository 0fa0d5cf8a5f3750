// Stand-in for Microsoft.Xaml.Behaviors (Layout), written for this project: an adorner that shows one
// child over the element it adorns, laid out at that element's size.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Microsoft.Xaml.Behaviors.Layout
{
    public class AdornerContainer : Adorner
    {
        private UIElement _child;

        public AdornerContainer(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        public UIElement Child
        {
            get => _child;
            set
            {
                if (_child != null)
                {
                    RemoveVisualChild(_child);
                }

                _child = value;
                if (_child != null)
                {
                    AddVisualChild(_child);
                }
            }
        }

        protected override int VisualChildrenCount => _child == null ? 0 : 1;

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0 || _child == null)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return _child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child?.Measure(constraint);
            return _child?.DesiredSize ?? new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child?.Arrange(new Rect(AdornedElement.RenderSize));
            return finalSize;
        }
    }
}
