/*
 * Closes an open ContextMenu whenever the menu-item collection it displays changes. The behavior
 * subscribes when the menu's DataContext changes and ItemsSource is an
 * ObservableCollection<ICommonMenuItem>. It unsubscribes from whatever ItemsSource holds at detach
 * time.
 */
using Common.Infrastructure.MenuItems;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Common.MVVM.Behaviors
{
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

            // Any ItemsSource that is not an ObservableCollection<ICommonMenuItem> is ignored,
            // with no subscription made or removed.
            if (!(AssociatedObject.ItemsSource is ObservableCollection<ICommonMenuItem> collection))
            {
                return;
            }

            collection.CollectionChanged -= OnCollectionChanged;
        }

        /// <summary>
        /// The hook-up waits for a DataContext change, so the collection is checked only after new
        /// data has been supplied to the menu.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(AssociatedObject.ItemsSource is ObservableCollection<ICommonMenuItem> collection))
            {
                return;
            }

            collection.CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Every kind of change, whether an add, remove, replace, move or reset, closes the menu if
        /// it is open.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject.IsOpen)
            {
                AssociatedObject.IsOpen = false;
            }
        }
    }
}
