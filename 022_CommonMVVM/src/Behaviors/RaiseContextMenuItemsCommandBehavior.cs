/*
 * Opens a ToggleButton's context menu while the button is checked and closes it when the button is
 * unchecked. A left-button release on a menu item that has a Command runs that command here and
 * then closes the menu. Top-level item containers are wired on check. Nested items are wired
 * later, through their parent's ItemContainerGenerator StatusChanged event, once the submenu's
 * containers are generated. Unchecking removes the handlers recursively through the submenus.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Common.MVVM.Behaviors
{
    public class RaiseContextMenuItemsCommandBehavior : Behavior<ToggleButton>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Checked += ButtonChecked;
            AssociatedObject.Unchecked += ButtonUnchecked;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Checked -= ButtonChecked;
            AssociatedObject.Unchecked -= ButtonUnchecked;
        }

        private void ButtonChecked(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.ContextMenu != null)
            {
                // The menu opens before subscribing. ContainerFromItem gives no MenuItem for an
                // item that has no container, and such items are skipped.
                AssociatedObject.ContextMenu.IsOpen = true;
                SubscribeToMenuItemsEvent();
            }
        }

        private void ButtonUnchecked(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.ContextMenu != null)
            {
                AssociatedObject.ContextMenu.IsOpen = false;
                UnsubscribeFromMenuItemsEvent();
            }
        }

        private void SubscribeToMenuItemsEvent()
        {
            foreach (var item in AssociatedObject.ContextMenu.Items)
            {
                SubscribeToMenuItemEvents(AssociatedObject.ContextMenu.ItemContainerGenerator, item);
            }
        }

        private void UnsubscribeFromMenuItemsEvent()
        {
            foreach (var item in AssociatedObject.ContextMenu.Items)
            {
                UnsubscribeFromMenuItemEvents(AssociatedObject.ContextMenu.ItemContainerGenerator, item);
            }
        }

        private void OnSubitemsStatusChanged(object? sender, EventArgs e)
        {
            if (sender is ItemContainerGenerator generator)
            {
                // Only a finished generation pass is acted on; earlier status changes are ignored.
                if (generator.Status == GeneratorStatus.ContainersGenerated)
                {
                    foreach (var item in generator.Items)
                    {
                        SubscribeToMenuItemEvents(generator, item);
                    }
                }
            }
        }

        private void OnMenuItemPreviewMouseLeftButtonUp (object sender, MouseButtonEventArgs e)
        {
            if (sender is MenuItem menuItem)
            {
                // Marking the release as handled keeps it from MouseLeftButtonUp handlers that
                // skip handled events. The command then runs here with the item's
                // CommandParameter, and the whole menu closes.
                e.Handled = true;
                menuItem.Command?.Execute(menuItem.CommandParameter);
                AssociatedObject.ContextMenu.IsOpen = false;
            }
        }

        private void SubscribeToMenuItemEvents(ItemContainerGenerator itemContainerGenerator, object item)
        {
            if (itemContainerGenerator.ContainerFromItem(item) is MenuItem menuItem)
            {
                // Items with a Command get the release handler. Items with children get a
                // StatusChanged handler, so their submenu items are wired once their containers
                // exist.
                if (menuItem.Command != null)
                    menuItem.PreviewMouseLeftButtonUp += OnMenuItemPreviewMouseLeftButtonUp;

                if (!menuItem.Items.IsEmpty)
                    menuItem.ItemContainerGenerator.StatusChanged += OnSubitemsStatusChanged;
            }
        }

        private void UnsubscribeFromMenuItemEvents(ItemContainerGenerator itemContainerGenerator, object item)
        {
            if (itemContainerGenerator.ContainerFromItem(item) is MenuItem menuItem)
            {
                if (menuItem.Command != null)
                    menuItem.PreviewMouseLeftButtonUp -= OnMenuItemPreviewMouseLeftButtonUp;

                // Children are unwired recursively before StatusChanged is detached, which undoes
                // what OnSubitemsStatusChanged added at any depth.
                if (!menuItem.Items.IsEmpty)
                {
                    foreach (var i in menuItem.Items)
                    {
                        UnsubscribeFromMenuItemEvents(menuItem.ItemContainerGenerator, i);
                    }

                    menuItem.ItemContainerGenerator.StatusChanged -= OnSubitemsStatusChanged;
                }
            }
        }
    }
}
