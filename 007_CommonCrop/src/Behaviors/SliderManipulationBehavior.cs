/*
 * Turns a Slider's thumb drag into a two-state command call. When attached, it finds the thumb in
 * the slider's template and runs ManipulationCommand with true as a drag starts and false as it
 * ends. The bound owner can then tell a drag apart from single value changes.
 */
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace Common.Crop.Behaviors
{
    public class SliderManipulationBehavior : Behavior<Slider>
    {
        public static readonly DependencyProperty ManipulationCommandProperty = DependencyProperty.Register("ManipulationCommand", typeof(DelegateCommand<bool?>), typeof(SliderManipulationBehavior));

        public DelegateCommand<bool?> ManipulationCommand
        {
            get { return (DelegateCommand<bool?>)GetValue(ManipulationCommandProperty); }
            set { SetValue(ManipulationCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            // The template must be applied before FindName, or the named part may not exist yet
            // and no drag handlers would be hooked.
            AssociatedObject.ApplyTemplate();

            Thumb thumb = (Thumb)AssociatedObject.Template.FindName("Thumb", AssociatedObject);
            if (thumb != null)
            {
                thumb.DragStarted += OnDragStarted;
                thumb.DragCompleted += OnDragCompleted;
            }
        }

        protected override void OnDetaching()
        {
            Thumb thumb = (Thumb)AssociatedObject.Template.FindName("Thumb", AssociatedObject);
            if (thumb != null)
            {
                thumb.DragStarted -= OnDragStarted;
                thumb.DragCompleted -= OnDragCompleted;
            }
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Sent whether or not the drag was cancelled, because DragCompletedEventArgs.Canceled
            // is not checked.
            ManipulationCommand?.Execute(false);
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            ManipulationCommand?.Execute(true);
        }
    }
}
