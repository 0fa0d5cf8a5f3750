/*
 * Closes an open context menu whenever its menu item collection changes. When the menu's
 * DataContext changes, the behavior reads ItemsSource. If ItemsSource is an ObservableCollection
 * of ICommonMenuItem, the behavior subscribes to its CollectionChanged event. Detaching
 * unsubscribes from whatever collection ItemsSource holds at that moment.
 */
namespace Common.UI.Behaviors
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;

    using Common.UI.Interfaces.MenuItems;

    using Microsoft.Xaml.Behaviors;

    public class CloseMenuOnCollectionChangedBehavior : Behavior<ContextMenu>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnDataContextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.DataContextChanged -= OnDataContextChanged;

            // Any other ItemsSource type, including null, was never subscribed here, so there is
            // nothing to remove.
            if (!(AssociatedObject.ItemsSource is ObservableCollection<ICommonMenuItem> collection))
            {
                return;
            }

            collection.CollectionChanged -= OnCollectionChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(AssociatedObject.ItemsSource is ObservableCollection<ICommonMenuItem> collection))
            {
                return;
            }

            collection.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only an open menu is touched; a closed menu is left as it is.
            if (AssociatedObject.IsOpen)
            {
                AssociatedObject.IsOpen = false;
            }
        }
    }
}
