/*
 * Attaches to an AnimatedImage and hands three navigation callbacks out through dependency
 * properties, so a binding can invoke them. Leaving for the gallery creates a connected animation
 * from the current image, unless animation is turned off. Coming back picks up the pending
 * animation, hides the enclosing "ViewGrid" element, and passes ShowImage as the callback that
 * makes the grid and image visible again. Starting from the gallery hides the image until that
 * return path shows it.
 */
using Common.MVVM.Behaviors;
using Common.MVVM.Behaviors.Animation;
using Common.MVVM.Helper;
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;

namespace Common.GLImageView.Behaviors
{
    public class NavigateImageBehavior : Behavior<AnimatedImage>
    {
        public static readonly DependencyProperty NavigateToImageActionProperty =
            DependencyProperty.Register("NavigateToImageAction", typeof(Action), typeof(NavigateImageBehavior));

        public static readonly DependencyProperty NavigateToGalleryActionProperty =
            DependencyProperty.Register("NavigateToGalleryAction", typeof(Action), typeof(NavigateImageBehavior));

        public static readonly DependencyProperty StartNavigateFromGalleryActionProperty =
            DependencyProperty.Register("StartNavigateFromGalleryAction", typeof(Action), typeof(NavigateImageBehavior));

        /// <summary>
        /// Defaults to true; when false only the outgoing animation is skipped, and the return path
        /// still uses any pending animation.
        /// </summary>
        public static readonly DependencyProperty IsAnimationAllowedProperty =
            DependencyProperty.Register("IsAnimationAllowed", typeof(bool), typeof(NavigateImageBehavior), new PropertyMetadata(true));

        /// <summary>
        /// Cache for GetImageGrid; it stays null, and the lookup is retried on each call, until a
        /// parent is found.
        /// </summary>
        private FrameworkElement _imageViewGrid;

        public Action NavigateToImageAction
        {
            get { return (Action)(GetValue(NavigateToImageActionProperty)); }
            set { SetValue(NavigateToImageActionProperty, value); }
        }

        public Action NavigateToGalleryAction
        {
            get { return (Action)(GetValue(NavigateToGalleryActionProperty)); }
            set { SetValue(NavigateToGalleryActionProperty, value); }
        }

        public Action StartNavigateFromGalleryAction
        {
            get { return (Action)(GetValue(StartNavigateFromGalleryActionProperty)); }
            set { SetValue(StartNavigateFromGalleryActionProperty, value); }
        }

        public bool IsAnimationAllowed
        {
            get { return (bool)GetValue(IsAnimationAllowedProperty); }
            set { SetValue(IsAnimationAllowedProperty, value); }
        }

        protected override void OnAttached()
        {
            // SetCurrentValue sets the handlers without removing a binding that may sit on these
            // properties, so a two-way binding can pass them to its source.
            SetCurrentValue(NavigateToImageActionProperty, (Action)this.OnNavigateToImage);
            SetCurrentValue(NavigateToGalleryActionProperty, (Action)this.OnNavigateToGallery);
            SetCurrentValue(StartNavigateFromGalleryActionProperty, (Action)this.OnStartNavigateFromGallery);
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        private void OnStartNavigateFromGallery()
        {
            // Hidden keeps the image's layout space, so it reappears in place when made Visible.
            AssociatedObject.Visibility = Visibility.Hidden;
        }

        private void OnNavigateToGallery()
        {
            AnimatedImage animatedImage = this.AssociatedObject;

            if (animatedImage == null)
                return;
            
            if (IsAnimationAllowed == false)
                return;


            var source = animatedImage.Image;

            // If GetForCurrentView returns null, the null-conditional skips CreateAnimation and no
            // animation starts.
            ConnectedAnimation anim = ConnectedAnimationService.
                GetForCurrentView(animatedImage)?
                .CreateAnimation(animatedImage, source);

            if (anim == null)
                return;

            anim.TryStart(animatedImage);
        }

        private void OnNavigateToImage()
        {
            var animatedImage = AssociatedObject;

            if (animatedImage == null)
                return;

            var anim = ConnectedAnimationService.
                GetForCurrentView(animatedImage)?
                .GetAnimation();

            // With no pending animation there is nothing to wait for, so the image is shown at
            // once.
            if (anim == null)
            {
                AssociatedObject.Visibility = Visibility.Visible;
                return;
            }

            // ShowImage is the callback handed over here, and it restores both the grid and the
            // image.
            anim.SetDestination(animatedImage, animatedImage.Image, ShowImage);

            var grid = GetImageGrid();

            if (grid == null)
                return;

            // The grid is hidden only when an animation was found; if no grid exists, only the
            // image's visibility is left to ShowImage.
            grid.Visibility = Visibility.Hidden;
        }

        private void ShowImage()
        {
            var grid = GetImageGrid();

            if (grid != null)
                grid.Visibility = Visibility.Visible;

            AssociatedObject.Visibility = Visibility.Visible;
        }

        private FrameworkElement GetImageGrid()
        {
            if (_imageViewGrid != null)
                return _imageViewGrid;

            _imageViewGrid = UIHelper.FindParent(AssociatedObject, "ViewGrid");

            return _imageViewGrid;
        }
    }
}
