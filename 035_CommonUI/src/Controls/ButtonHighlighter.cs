/*
 * Draws an emphasis effect over buttons found by automation id in the main window.
 * HighlightElements first clears the previous highlights. It then finds a visible button under
 * each id, tags it, and puts a HighlightAdorner on the button's inner Border. Each adorner it
 * creates is kept in a static list. RemoveAllHighlights walks that list to detach the adorners and
 * clear the tags, and is the way back to the unhighlighted state. HighlightAdorner paints a
 * blurred coloured glow behind a bordered copy of the element's pixels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

using Common.MVVM.Helper;

namespace Common.UI.Controls
{
    public static class ButtonHighlighter
    {
        /// <summary>
        /// Holds every adorner added since the last RemoveAllHighlights, which needs them to reach
        /// both the adorner layer and the tagged button.
        /// </summary>
        private static readonly List<HighlightAdorner> _activeHighlightAdorners = new List<HighlightAdorner>();

        /// <summary>
        /// Tag value that marks a highlighted button; RemoveAllHighlights clears a tag only while
        /// it still equals this, leaving other tag values alone.
        /// </summary>
        private const string HighlightedTag = "Highlighted";

        public static void HighlightElements(IEnumerable<string> elementsToHighlight)
        {
            // Earlier highlights go first, so each call replaces the highlighted set rather than
            // adding to it; an empty sequence just clears everything.
            RemoveAllHighlights();

            foreach (var elementId in elementsToHighlight)
            {
                // The predicate handed to FindChild returns IsVisible, so hidden buttons under the
                // id are passed over.
                var button = UIHelper.FindElementByAutomationId(Application.Current.MainWindow, elementId).
                    FindChild<ButtonBase, Common.MVVM.ObservableItem>((dataContext, button) => button.IsVisible);
                if (button != null)
                {
                    // The adorner goes on the button's Border, not on the button; ids with no
                    // button, or buttons with no Border, are skipped without error.
                    var border = button.FindChild<Border>();
                    if (border != null)
                    {
                        button.SetCurrentValue(FrameworkElement.TagProperty, HighlightedTag);
                        Highlight(border);
                    }
                }
            }
        }

        public static void RemoveAllHighlights()
        {
            foreach (var highlightAdorner in _activeHighlightAdorners)
            {
                AdornerLayer.GetAdornerLayer(highlightAdorner.AdornedElement)?.Remove(highlightAdorner);

                if (highlightAdorner.AdornedElement is FrameworkElement ele)
                {
                    // The adorned element is the Border, so the tagged button is reached by
                    // walking up to its ButtonBase parent.
                    var button = ele.FindParent<ButtonBase>();
                    if (button != null && button.GetValue(Button.TagProperty) as string == HighlightedTag)
                    {
                        button.SetValue(Button.TagProperty, null);
                    }
                }
            }
            _activeHighlightAdorners.Clear();
        }

        private static void Highlight(UIElement elementToHighlight)
        {
            // If the element has no adorner layer above it, nothing is added or tracked.
            var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(elementToHighlight);
            if (layer != null)
            {
                var highlightAdorner = new HighlightAdorner(elementToHighlight);
                _activeHighlightAdorners.Add(highlightAdorner);
                layer.Add(highlightAdorner);
            }
        }
    }

    public class HighlightAdorner : Adorner
    {
        private readonly UIElement _clonedElement;
        private const double CornerRadius = 4;
        private const double BlurRadius = 14;
        private const double ContentMarginOffset = -1;

        public HighlightAdorner(UIElement adornedElement) : base(adornedElement)
        {
            _clonedElement = CreateClone(adornedElement);

            // Adding the clone as a visual child, together with the count and GetVisualChild
            // overrides, is what makes the adorner render it.
            AddVisualChild(_clonedElement);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return _clonedElement;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The clone is laid out at the adorned element's current render size, not at the size
            // the adorner is offered.
            _clonedElement?.Arrange(new Rect(AdornedElement.RenderSize));
            return finalSize;
        }

        private static UIElement CreateClone(UIElement elementToHighlight)
        {
            // The brush paints the element unscaled from its top-left corner, so the copy lines up
            // with the original.
            var vb = new VisualBrush(elementToHighlight)
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top
            };
            // The -1 left and top margin cancels the 1-unit thickness of the surrounding Border,
            // putting the copy back over the element's own position.
            var rect = new System.Windows.Shapes.Rectangle()
            {
                Width = elementToHighlight.RenderSize.Width,
                Height = elementToHighlight.RenderSize.Height,
                Fill = vb,
                Margin = new Thickness(ContentMarginOffset, ContentMarginOffset, 0, 0)
            };

            var contentBorder = new Border()
            {
                BorderBrush = new SolidColorBrush(Colors.ColorsStorage.Onboarding.BorderColor),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(CornerRadius),
                Child = rect,
                Background = new SolidColorBrush(Colors.ColorsStorage.Onboarding.BackgroundColor)
            };

            var highlight = new Border
            {
                Background = new SolidColorBrush(Colors.ColorsStorage.Onboarding.HighlightColor),
                CornerRadius = new CornerRadius(CornerRadius),
                Effect = new System.Windows.Media.Effects.BlurEffect { Radius = BlurRadius }
            };
            var gridHighlightWithContent = new Grid()
            {
                Width = elementToHighlight.RenderSize.Width,
                Height = elementToHighlight.RenderSize.Height
            };
            // Child order sets z-order: the blurred glow is added first so it draws behind the
            // bordered copy.
            gridHighlightWithContent.Children.Add(highlight);
            gridHighlightWithContent.Children.Add(contentBorder);

            return gridHighlightWithContent;
        }
    }
}
