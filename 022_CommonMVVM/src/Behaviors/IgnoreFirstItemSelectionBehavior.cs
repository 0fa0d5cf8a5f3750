/*
 * Keeps arrow-key navigation in a ListView from landing on the first item. On load and on each
 * arrow key, focus first moves to the selected item's container, so navigation starts from the
 * selection. The index the key would reach is then predicted, and the key is swallowed when that
 * index is 0.
 */
using Common.MVVM.Helper;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.MVVM.Behaviors
{
    public class IgnoreFirstItemSelectionBehavior : Behavior<ListView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        }

        private void OnLoaded(object? sender, RoutedEventArgs e)
        {
            var listView = sender as ListView;
            var selectedIndex = (sender as ListView)?.SelectedIndex ?? -1;

            UpdateFocus(listView, selectedIndex);
        }

        private static void UpdateFocus(ListView? listView, int index)
        {
            // An index of -1 means nothing is selected, so nothing is focused.
            if (index != -1)
                (listView?.ItemContainerGenerator.ContainerFromItem(listView.Items[index]) as ListViewItem)?.Focus();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (sender is ListView listView && listView.Items?.Count != 0)
                {
                    var selectedIndex = listView.SelectedIndex;

                    UpdateFocus(listView, selectedIndex);

                    // Down is never swallowed. The other keys predict their target, and any result
                    // other than 0 lets the key through.
                    if (e.Key != Key.Down)
                    {
                        var predictedSelectedIndex = -1;

                        switch (e.Key)
                        {
                            case Key.Left:
                                predictedSelectedIndex = selectedIndex - 1;
                                break;
                            case Key.Up:
                                var itemsInRow = CalculateItemsInRow(listView);
                                // Up subtracts one full row: with 3 items per row and selection 3,
                                // 3 - 3 gives 0, so the key is swallowed.
                                predictedSelectedIndex = selectedIndex - itemsInRow;
                                break;
                            case Key.Right:
                                // Right from the last item counts as reaching index 0: with 5
                                // items and selection 4, 4 + 1 - 5 gives 0.
                                predictedSelectedIndex = selectedIndex + 1 - listView.Items.Count;
                                break;
                        }

                        if (predictedSelectedIndex == 0)
                            e.Handled = true;
                    }
                }
            }
        }

        private int CalculateItemsInRow(ListView listView)
        {
            var wrapPanel = listView.FindChild<WrapPanel>();

            if (wrapPanel == null || wrapPanel.Children.Count == 0)
                return 1;

            if (wrapPanel.Children[0] is not FrameworkElement listItem)
                return 1;

            var listItemWidth = listItem.ActualWidth;
            var listItemMargin = listItem.Margin.Left;

            // Items per row is the panel width divided by one item's width plus twice its left
            // margin, truncated: 300 / (90 + 2 × 5) gives 3. A panel narrower than one item gives
            // 0.
            return (int)(wrapPanel.ActualWidth / (listItemWidth + listItemMargin * 2));
        }
    }
}
