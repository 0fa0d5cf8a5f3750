/*
 * Turns a Border into a highlighted drop zone. Entering with a drag paints it a fixed colour, and
 * leaving or dropping makes it transparent again. A drop passes the drag event to the
 * AddNewBracketCommand of the nearest ItemsPresenter ancestor whose DataContext is a
 * LoadImagesViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;
using Common.BatchProcessing.ViewModels;

namespace Common.BatchProcessing.Behaviors
{
    public class DragOverHighlightBehavior : Behavior<Border>
    {
        protected override void OnAttached()
        {
            AssociatedObject.AllowDrop = true;
            // A transparent brush, rather than none, keeps the border hit-testable, so drag events
            // reach it over its empty area.
            AssociatedObject.Background = new SolidColorBrush(Colors.Transparent);

            AssociatedObject.DragEnter += DragEnter;
            AssociatedObject.Drop += Drop;
            AssociatedObject.DragLeave += DragLeave;

            base.OnAttached();
        }

        private void DragLeave(object sender, DragEventArgs e)
        {
            AssociatedObject.Background = new SolidColorBrush(Colors.Transparent);
        }

        private void Drop(object sender, DragEventArgs e)
        {
            AssociatedObject.Background = new SolidColorBrush(Colors.Transparent);

            // The search starts at the border and climbs the visual tree, then the logical tree;
            // with no matching ancestor the drop is ignored.
            var listView = ImagePreviewDragBehavior.FindParent<ItemsPresenter, LoadImagesViewModel>(sender as DependencyObject);
            if (listView == null)
            {
                return;
            }

            if (!(listView.DataContext is LoadImagesViewModel viewModel))
            {
                return;
            }

            // The raw DragEventArgs is the command parameter, so the view model reads the dropped
            // data itself.
            if (viewModel.AddNewBracketCommand.CanExecute(e))
            {
                viewModel.AddNewBracketCommand.Execute(e);
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DragEnter -= DragEnter;
            AssociatedObject.Drop -= Drop;
            AssociatedObject.DragLeave -= DragLeave;

            base.OnDetaching();
        }

        private void DragEnter(object sender, DragEventArgs e)
        {
            AssociatedObject.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#fdb841");
        }
    }
}
