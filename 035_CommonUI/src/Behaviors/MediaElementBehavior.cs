/*
 * Extends a MediaElement with two bindable switches. IsLooping restarts playback from the
 * beginning whenever the media ends. IsActive plays or stops the element when its value changes.
 * The MediaEnded handler is hooked on attach and removed on detach, so the behavior stops reacting
 * once it is removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Common.UI.Behaviors
{
    public class MediaElementBehavior : Behavior<MediaElement>
    {
        public static readonly DependencyProperty IsLoopingProperty =
            DependencyProperty.Register(
                nameof(IsLooping),
                typeof(bool),
                typeof(MediaElementBehavior),
                new PropertyMetadata(false));

        public bool IsLooping
        {
            get => (bool) GetValue(IsLoopingProperty);
            set => SetValue(IsLoopingProperty, value);
        }

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(
                nameof(IsActive),
                typeof(bool),
                typeof(MediaElementBehavior),
                new PropertyMetadata(true, OnIsActiveChanged));

        public bool IsActive
        {
            get => (bool) GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MediaEnded += OnMediaEnded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MediaEnded -= OnMediaEnded;
            base.OnDetaching();
        }

        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            if (IsLooping)
            {
                // Rewinding before Play makes the next pass start at zero instead of resuming at
                // the end position.
                AssociatedObject.Position = TimeSpan.Zero;
                AssociatedObject.Play();
            }
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MediaElementBehavior behavior)
            {
                // The callback runs only when the value changes, so the default of true never
                // calls Play by itself.
                var isActive = (bool) e.NewValue;
                behavior.HandleIsActiveChanged(isActive);
            }
        }

        private void HandleIsActiveChanged(bool isActive)
        {
            // A binding can set IsActive before the behavior is attached, when there is no element
            // yet, and that value is not applied later on attach.
            if (AssociatedObject != null)
            {
                if (isActive)
                {
                    AssociatedObject.Play();
                }
                else
                {
                    AssociatedObject.Stop();
                }
            }
        }
    }
}
