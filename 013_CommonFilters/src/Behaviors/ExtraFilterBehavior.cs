/*
 * Animates a Grid's height when its visibility changes. Loaded records the grid's rendered height.
 * Later visibility changes then start a 0.2-second DoubleAnimation on Height, from 0 up to that
 * recorded height. Detaching removes both handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media.Animation;

namespace Common.Filters.Behaviors
{
    public class ExtraFilterBehavior : Behavior<Grid>
    {
        #region Fields

        /// <summary>
        /// Stays 0 until Loaded fires, and while it is 0 StartAnimation does nothing.
        /// </summary>
        private double _gridActualHeight;

        #endregion

        #region Methods

        #region Protected methods

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
        }

        #endregion

        #region Private methods

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Captured only here, so later layout changes are not picked up unless Loaded fires
            // again.
            _gridActualHeight = AssociatedObject.ActualHeight;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            StartAnimation();
        }

        private void StartAnimation()
        {
            // Covers a visibility change before Loaded, or a grid laid out with zero height, since
            // there is no target height to animate to.
            if (_gridActualHeight == 0)
            {
                return;
            }

            var grid = AssociatedObject;
            switch (grid.Visibility)
            {
                case Visibility.Visible:
                    var openAnimation = new DoubleAnimation
                    {
                        From = 0,
                        To = _gridActualHeight,
                        Duration = TimeSpan.FromSeconds(0.2)
                    };
                    // BeginAnimation replaces any running Height animation. By default the
                    // animation then holds Height at its final value.
                    grid.BeginAnimation(FrameworkElement.HeightProperty, openAnimation);
                    break;
                case Visibility.Hidden:
                    var closeAnimation = new DoubleAnimation
                    {
                        From = 0,
                        To = _gridActualHeight,
                        Duration = TimeSpan.FromSeconds(0.2)
                    };
                    grid.BeginAnimation(FrameworkElement.HeightProperty, closeAnimation);
                    break;
                // Collapsed ends up here, so no animation runs.
                default:
                    break;
            }
        }

        #endregion

        #endregion
    }
}
