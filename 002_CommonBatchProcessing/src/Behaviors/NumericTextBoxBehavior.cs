/*
 * Keeps a TextBox to integer input. Typed text that int.TryParse rejects is swallowed, Enter moves
 * focus to the next control, and leaving the box empty restores the last non-empty text it held.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Common.BatchProcessing.Behaviors
{
    public class NumericTextBoxBehavior : Behavior<TextBox>
    {
        private string _previousText;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += OnKeyDown;
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            AssociatedObject.TextChanged += OnTextChanged;
            AssociatedObject.LostFocus += OnLostFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= OnKeyDown;
            AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
            AssociatedObject.TextChanged -= OnTextChanged;
            AssociatedObject.LostFocus -= OnLostFocus;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var tr = new TraversalRequest(FocusNavigationDirection.Next);
                if (Keyboard.FocusedElement is UIElement keyboardFocus)
                {
                    keyboardFocus.MoveFocus(tr);
                }
                // Marking Enter handled stops later KeyDown handlers along the route from acting
                // on it after focus has moved.
                e.Handled = true;
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each piece of typed text is checked alone, so '-', '.' or a letter is blocked even
            // where it would complete a valid number.
            if (!int.TryParse(e.Text, out var result))
            {
                e.Handled = true;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is not recorded, so the stored value is always the last non-empty
            // content.
            if (!string.IsNullOrEmpty(AssociatedObject.Text))
            {
                _previousText = AssociatedObject.Text;
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // If the box never held text, the stored value is still null.
            if (string.IsNullOrEmpty(AssociatedObject.Text))
            {
                AssociatedObject.Text = _previousText;
            }
        }
    }
}
