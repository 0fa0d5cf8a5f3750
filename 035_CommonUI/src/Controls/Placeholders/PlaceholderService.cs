/*
 * Attached Placeholder property that makes a TextBox show its placeholder content through
 * PlaceholderPresenter adorners while the box is empty and unfocused. Setting the property hooks
 * the box's focus, text and Loaded events. Each handler either removes every placeholder adorner
 * from the box or adds a new one, depending on the text and focus. The content is read from the
 * attached property each time an adorner is created.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Common.UI.Controls.Placeholders
{
    public static class PlaceholderService
    {
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.RegisterAttached(
                "Placeholder",
                typeof(object),
                typeof(PlaceholderService),
                new FrameworkPropertyMetadata(null, OnPlaceholderChanged));

        public static object GetPlaceholder(DependencyObject d)
            => d?.GetValue(PlaceholderProperty);

        public static void SetPlaceholder(DependencyObject d, object value)
            => d?.SetValue(PlaceholderProperty, value);

        private static void OnPlaceholderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TextBox targets get handlers; on other elements the value is stored but has no
            // effect.
            if (d is TextBox c)
            {
                c.GotKeyboardFocus += OnGotKeyboardFocus;
                c.LostKeyboardFocus += OnLostKeyboardFocus;
                c.TextChanged += OnTextChanged;
                c.Loaded += OnLoaded;
                // If the box is already loaded its Loaded event has passed, so the first check is
                // run directly.
                if (c.IsLoaded)
                {
                    OnLoaded(c, null);
                }
            }
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is Control control)
            {
                // Removing first keeps a reload from stacking a second adorner on one left from
                // before.
                RemovePlaceholder(control);
                if (ShouldShowPlaceholder(control) && !control.IsFocused)
                {
                    ShowPlaceholder(control);
                }
            }
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is Control control)
            {
                // A focused box never shows the placeholder, even when it is empty.
                if (ShouldShowPlaceholder(control) && !control.IsFocused)
                {
                    ShowPlaceholder(control);
                }
                else
                {
                    RemovePlaceholder(control);
                }
            }
        }

        private static void OnGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            if (sender is Control control)
            {
                RemovePlaceholder(control);
            }
        }

        private static void OnLostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            if (sender is Control control && ShouldShowPlaceholder(control))
            {
                    ShowPlaceholder(control);
            }
        }

        private static void RemovePlaceholder(UIElement control)
        {
            var layer = AdornerLayer.GetAdornerLayer(control);
            var adorners = layer?.GetAdorners(control);
            if (adorners == null)
            {
                return;
            }

            foreach (var adorner in adorners)
            {
                // Every PlaceholderPresenter on the control is removed, so calling this when none
                // is present does nothing.
                if (adorner is PlaceholderPresenter)
                {
                    adorner.Visibility = Visibility.Collapsed;
                    layer.Remove(adorner);
                }
            }
        }

        private static void ShowPlaceholder(Control control)
        {
            var layer = AdornerLayer.GetAdornerLayer(control);

            layer?.Add(new PlaceholderPresenter(control, GetPlaceholder(control)));
        }

        /// <summary>
        /// Null and empty text both count as empty; the cast assumes a TextBox, which holds for
        /// every control these handlers are attached to.
        /// </summary>
        private static bool ShouldShowPlaceholder(Control c)
            => string.IsNullOrEmpty((c as TextBox).Text);

    }
}
