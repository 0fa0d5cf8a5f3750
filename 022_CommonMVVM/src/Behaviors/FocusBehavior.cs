/*
 * Gives a TextBox keyboard focus once it has loaded and, when IsNeedSelectAll is true, selects all
 * of its text.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace Common.MVVM.Behaviors
{
    public class FocusBehavior : Behavior<TextBox>
    {
        private static readonly DependencyProperty IsNeedSelectAllProperty =
            DependencyProperty.Register(
                nameof(IsNeedSelectAll),
                typeof(bool),
                typeof(FocusBehavior),
                new(false));

        public bool IsNeedSelectAll
        {
            get => (bool)GetValue(IsNeedSelectAllProperty);
            set => SetValue(IsNeedSelectAllProperty, value);
        }

        protected override void OnAttached()
        {
            AssociatedObject.Loaded += OnLoaded;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            base.OnDetaching();
        }

        /// <summary>
        /// This runs on every Loaded event, so a TextBox that is unloaded and loaded again takes
        /// focus each time.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Focus();

            if (IsNeedSelectAll)
                AssociatedObject.SelectAll();
        }
    }
}
