/*
 * While a ToggleButton is checked, forwards pointer entry into and exit from a Border in its
 * context menu to MouseEnterCommand and MouseLeaveCommand. Checking finds the Border with
 * FindChild and attaches both mouse handlers. Unchecking looks the Border up again and detaches
 * them, so the two stay balanced only when both lookups return the same Border. Either command may
 * be null, and then its event does nothing.
 */
using Common.MVVM.Helper;
using Microsoft.Xaml.Behaviors;
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Common.MVVM.Behaviors
{
    public class MouseEnterLeaveContextMenuBehavior : Behavior<ToggleButton>
    {
        /// <summary>
        /// This Prism DelegateCommand runs with no parameter each time the pointer leaves the
        /// Border.
        /// </summary>
        public static readonly DependencyProperty MouseLeaveCommandProperty =
            DependencyProperty.Register(
                nameof(MouseLeaveCommand),
                typeof(DelegateCommand),
                typeof(MouseEnterLeaveContextMenuBehavior),
                new PropertyMetadata(null));

        public DelegateCommand MouseLeaveCommand
        {
            get => (DelegateCommand)GetValue(MouseLeaveCommandProperty);
            set => SetValue(MouseLeaveCommandProperty, value);
        }

        public static readonly DependencyProperty MouseEnterCommandProperty =
            DependencyProperty.Register(
                nameof(MouseEnterCommand),
                typeof(DelegateCommand),
                typeof(MouseEnterLeaveContextMenuBehavior),
                new PropertyMetadata(null));

        public DelegateCommand MouseEnterCommand
        {
            get => (DelegateCommand)GetValue(MouseEnterCommandProperty);
            set => SetValue(MouseEnterCommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Checked += ButtonChecked;
            AssociatedObject.Unchecked += ButtonUnchecked;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Checked -= ButtonChecked;
            AssociatedObject.Unchecked -= ButtonUnchecked;
        }

        private void ButtonChecked(object sender, RoutedEventArgs e)
        {
            var wrapper = GetWrapper();

            if (wrapper != null)
            {
                wrapper.MouseEnter += OnMouseEnter;
                wrapper.MouseLeave += OnMouseLeave;
            }
        }

        private void ButtonUnchecked(object sender, RoutedEventArgs e)
        {
            var wrapper = GetWrapper();

            if (wrapper != null)
            {
                wrapper.MouseEnter -= OnMouseEnter;
                wrapper.MouseLeave -= OnMouseLeave;
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            MouseEnterCommand?.Execute();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            MouseLeaveCommand?.Execute();
        }

        /// <summary>
        /// Returns the Border that FindChild finds under the context menu. When it returns null,
        /// Checked and Unchecked attach and detach nothing.
        /// </summary>
        private Border? GetWrapper() => AssociatedObject.ContextMenu.FindChild<Border>();
    }
}
