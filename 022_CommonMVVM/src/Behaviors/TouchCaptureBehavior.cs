/*
 * Captures each touch to the control when it goes down and releases it when it lifts, so that
 * touch's events keep reaching the control even after it moves outside. Handlers are hooked in
 * OnAttached and unhooked in OnDetaching before the base call.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
    public class TouchCaptureBehavior : Behavior<Control>
    {
        /// <summary>
        /// Attach to UI object.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTouchDown += OnPreviewTouchDown;
            AssociatedObject.PreviewTouchUp += OnPreviewTouchUp;
        }

        /// <summary>
        /// DeAttach from UI object.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTouchDown -= OnPreviewTouchDown;
            AssociatedObject.PreviewTouchUp -= OnPreviewTouchUp;
            base.OnDetaching();
        }

        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            var control = sender as Control;
            // Release is per TouchDevice, so each finger's capture ends on its own.
            control?.ReleaseTouchCapture(e.TouchDevice);
        }

        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            var control = sender as Control;
            if (control != null)
            {
                // From here on this device's touch events are routed to the control until they are
                // released.
                e.TouchDevice.Capture(control);
            }
        }
    }
}
