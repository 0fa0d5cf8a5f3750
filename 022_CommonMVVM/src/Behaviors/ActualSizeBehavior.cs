/*
 * Keeps the behavior's ActualWidth and ActualHeight in step with the associated element's rendered
 * size and runs SizeChangedCommand after each resize. OnAttached takes a first reading and hooks
 * SizeChanged. After that, the handler refreshes both values before it runs the command.
 * OnDetaching unhooks the handler, and the last values stay as they were.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
    public class ActualSizeBehavior : Behavior<FrameworkElement>
    {
        #region Public properties

        /// <summary>
        /// Only the behavior writes this, through SetCurrentValue, so a binding placed on it is
        /// kept rather than replaced by a local value.
        /// </summary>
        public double ActualWidth
        {
            get { return (double)GetValue(ActualWidthProperty); }
            set { SetValue(ActualWidthProperty, value); }
        }

        public double ActualHeight
        {
            get { return (double)GetValue(ActualHeightProperty); }
            set { SetValue(ActualHeightProperty, value); }
        }

        public ICommand SizeChangedCommand
        {
            get { return (ICommand)GetValue(SizeChangedCommandProperty); }
            set { SetValue(SizeChangedCommandProperty, value); }
        }

        #endregion

        #region Dependency properties

        private static readonly DependencyProperty ActualWidthProperty = DependencyProperty.RegisterAttached("ActualWidth", typeof(double), typeof(ActualSizeBehavior));
        private static readonly DependencyProperty ActualHeightProperty = DependencyProperty.RegisterAttached("ActualHeight", typeof(double), typeof(ActualSizeBehavior));

        public static readonly DependencyProperty SizeChangedCommandProperty = DependencyProperty.Register("SizeChangedCommand", typeof(ICommand), typeof(ActualSizeBehavior));

        #endregion

        #region Overrides

        protected override void OnAttached()
        {
            AssociatedObject.SizeChanged += FrameworkElementSizeChanged;
            
            // Takes a reading right away, because SizeChanged fires only on a later layout change.
            // Before the element's first layout pass both sizes read 0.
            SetCurrentValue(ActualWidthProperty, AssociatedObject.ActualWidth);
            SetCurrentValue(ActualHeightProperty, AssociatedObject.ActualHeight);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= FrameworkElementSizeChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the sizes from the sender rather than from the event args, so both properties hold
        /// the element's current ActualWidth and ActualHeight.
        /// </summary>
        private void FrameworkElementSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var senderFrameworkElement = sender as FrameworkElement;

            SetCurrentValue(ActualWidthProperty, senderFrameworkElement.ActualWidth);
            SetCurrentValue(ActualHeightProperty, senderFrameworkElement.ActualHeight);

            // Runs only after both sizes are stored, so anything the command reads from them is
            // already up to date.
            SizeChangedCommand?.Execute(ActualWidthProperty);
        }

        #endregion

    }
}
