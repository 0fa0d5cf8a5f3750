/*
 * Sizes a ProcessingWindow to its current page. This happens on load and on every PropertyChanged
 * of its BatchWindowViewModel. It shows or hides the header per CurrentViewModel.IsShowHeader and
 * sets height and width from CurrentViewModel, keeping the window centred where it was. Unloaded
 * removes the PropertyChanged handler again.
 */
using System.ComponentModel;
using System.Windows;
using Microsoft.Xaml.Behaviors;
using Common.BatchProcessing.ViewModels;
using Common.BatchProcessing.Views;

namespace Common.BatchProcessing.Behaviors
{
    public class ResizingWindowBehavior : Behavior<Window>
    {
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += Loaded;
            AssociatedObject.Unloaded += Unloaded;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= Loaded;

            // While the window is still loaded the Unloaded handler is kept, so the view model
            // subscription can still be removed when the window unloads.
            if (!AssociatedObject.IsLoaded)
            {
                AssociatedObject.Unloaded -= Unloaded;
            }

            base.OnDetaching();
        }

        private void Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as BatchWindowViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Any property change, not just CurrentViewModel, triggers a resize; an unchanged size
            // makes Resize set only the header visibility.
            viewModel.PropertyChanged += CurrentViewModelChanged;

            Resize();
        }

        private void CurrentViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            Resize();
        }

        private void Resize()
        {
            var window = AssociatedObject as ProcessingWindow;
            if (window == null)
            {
                return;
            }

            var dataContext = window.DataContext as BatchWindowViewModel;
            if (dataContext == null)
            {
                return;
            }

            window.Header.Visibility = dataContext.CurrentViewModel.IsShowHeader ? Visibility.Visible : Visibility.Collapsed;

            var height = dataContext.CurrentViewModel.IsShowHeader ? dataContext.CurrentViewModel.Height + dataContext.HeaderHeight : dataContext.CurrentViewModel.Height;

            if (height != AssociatedObject.ActualHeight)
            {
                // Half the change goes into Top so the centre stays put; for example, actual
                // height 600 and target 500 give 50, moving the top down 50 pixels.
                var topDifference = (AssociatedObject.ActualHeight - height) / 2d;

                AssociatedObject.Height = height;
                AssociatedObject.Top += topDifference;
            }

            var width = dataContext.CurrentViewModel.Width;

            if (width != AssociatedObject.ActualWidth)
            {
                // The same centring applies horizontally: an 800-wide window going to 1000 moves
                // Left by -100.
                var leftDif = (AssociatedObject.ActualWidth - width) / 2d;

                AssociatedObject.Width = width;
                AssociatedObject.Left += leftDif;
            }
        }

        private void Unloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = ((FrameworkElement)sender).DataContext as BatchWindowViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.PropertyChanged -= CurrentViewModelChanged;
        }
    }
}
