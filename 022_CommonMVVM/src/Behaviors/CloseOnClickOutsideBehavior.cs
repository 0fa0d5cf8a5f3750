/*
 * Closes a Popup when a mouse button is pressed in the main window outside both the popup's
 * content and an optional TargetElement, or when that window is deactivated. Window handlers exist
 * only while the popup is open: Opened attaches PreviewMouseDown and Deactivated handlers to the
 * window captured at attach time, and Closed removes them. An outside click clears the behavior's
 * own IsOpen, which binds two-way by default so a binding can carry the change. Deactivation
 * closes the popup directly.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.MVVM.Behaviors
{
    public class CloseOnClickOutsideBehavior : Behavior<Popup>
    {
        /// <summary>
        /// Two-way by default, so setting it to false in OnWindowMouseDown reaches whatever it is
        /// bound to in XAML.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(
                "IsOpen",
                typeof(bool),
                typeof(CloseOnClickOutsideBehavior),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Clicks inside this element count as inside the popup, for example on a button that
        /// toggles it. When it is null, only the popup content counts.
        /// </summary>
        public static readonly DependencyProperty TargetElementProperty =
            DependencyProperty.Register(
                "TargetElement",
                typeof(UIElement),
                typeof(CloseOnClickOutsideBehavior),
                new PropertyMetadata(null));

        public UIElement TargetElement
        {
            get => (UIElement)GetValue(TargetElementProperty);
            set => SetValue(TargetElementProperty, value);
        }

        private Window? _window;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Opened += OnPopupOpened;
            AssociatedObject.Closed += OnPopupClosed;
            // The main window is read only once, here. If there is no main window yet, _window
            // stays null and the popup never gets outside-click or deactivation handling.
            _window = Application.Current.MainWindow;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Opened -= OnPopupOpened;
            AssociatedObject.Closed -= OnPopupClosed;

            if (_window != null)
            {
                _window.PreviewMouseDown -= OnWindowMouseDown;
                _window.Deactivated -= OnWindowDeactivated;
            }
        }

        private void OnPopupOpened(object? sender, EventArgs e)
        {
            if (_window != null)
            {
                _window.PreviewMouseDown += OnWindowMouseDown;
                _window.Deactivated += OnWindowDeactivated;
            }
        }

        private void OnPopupClosed(object? sender, EventArgs e)
        {
            if (_window != null)
            {
                _window.PreviewMouseDown -= OnWindowMouseDown;
                _window.Deactivated -= OnWindowDeactivated;
            }
        }

        private void OnWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!AssociatedObject.IsOpen)
                return;

            if (AssociatedObject.Child is not FrameworkElement popupContent)
                return;

            // The element under the pointer may be a content element rather than a Visual.
            // IsDescendantOf handles that case by falling back to the logical tree.
            DependencyObject? clicked = Mouse.DirectlyOver as DependencyObject;

            bool isClickInsidePopup = IsDescendantOf(clicked, popupContent);
            bool isClickInsideTarget = false;

            DependencyObject? target = TargetElement;
            if (target != null)
                isClickInsideTarget = IsDescendantOf(clicked, target);

            if (!isClickInsidePopup && !isClickInsideTarget)
                IsOpen = false;
        }

        private void OnWindowDeactivated(object? sender, EventArgs e)
        {
            if (AssociatedObject?.IsOpen == true)
                AssociatedObject.IsOpen = false;
        }

        private bool IsDescendantOf(DependencyObject? child, DependencyObject ancestor)
        {
            while (child != null)
            {
                if (child == ancestor)
                    return true;

                // Visuals climb the visual tree and anything else climbs the logical tree. The
                // loop ends on reaching the ancestor or a null parent.
                child = (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                    ? VisualTreeHelper.GetParent(child)
                    : LogicalTreeHelper.GetParent(child);
            }

            return false;
        }
    }
}
