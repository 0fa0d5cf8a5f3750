/*
 * Keeps a ListBox's selection in view. Each time the selection changes to a non-null item other
 * than the one last handled, the Items view's current item is moved to it and the list scrolls to
 * it. The handler is subscribed in OnAttached and removed in OnDetaching.
 */
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
    public class ScrollToSelectedItemInListBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// The last item handled, compared by reference, so a repeated change to the same item
        /// skips the work.
        /// </summary>
        private object _selectedItem;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        }

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox?.SelectedItem != null && listBox.Items != null && listBox.SelectedItem != _selectedItem)
            {
                // ListBox.Items is an ItemCollection, which derives from CollectionView, so this
                // cast holds. MoveCurrentTo keeps the view's current item in step with the
                // selection.
                CollectionView items = (CollectionView)listBox.Items;
                items.MoveCurrentTo(listBox.SelectedItem);
                listBox.ScrollIntoView(listBox.SelectedItem);
                _selectedItem = listBox.SelectedItem;
            }
        }
    }
}
