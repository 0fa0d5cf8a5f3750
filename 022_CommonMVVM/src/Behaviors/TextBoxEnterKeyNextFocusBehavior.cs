using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
    /// <summary>
    /// Behaviors focus to next element in the view on hitting an Enter key.
    /// </summary>
    public class TextBoxEnterKeyNextFocusBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Attach to UI object.
        /// </summary>
        protected override void OnAttached()
        {
            // Skips attaching if there is no associated object, so no handler is wired and
            // base.OnAttached is not called.
            if (this.AssociatedObject != null)
            {
                base.OnAttached();
                this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
            }
        }

        /// <summary>
        /// DeAttach from UI object.
        /// </summary>
        protected override void OnDetaching()
        {
            // Unhooks the handler before base.OnDetaching clears the associated object.
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
                base.OnDetaching();
            }
        }

        /// <summary>
        /// Handles key event.
        /// If key is enter then focus moves to next element.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            var textBoxProxy = sender as TextBox;
            if (textBoxProxy != null)
            {
                // Key.Enter and Key.Return are the same key value, so this is one test written
                // twice.
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    // Next follows tab order within the focus scope; the Enter key event is not
                    // marked handled, so it still bubbles up.
                    textBoxProxy.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}
