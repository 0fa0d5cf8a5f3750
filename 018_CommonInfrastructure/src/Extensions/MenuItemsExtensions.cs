/*
 * Calls RaiseCanExecuteChanged on each menu item in turn, so a caller can refresh command state
 * for a whole set.
 */
using System.Collections.Generic;
using System.Windows;
using Common.Infrastructure.MenuItems;

namespace Common.Infrastructure.Extensions
{
    public static class MenuItemsExtensions
    {
        public static void RaiseCanExecuteChanged(this IEnumerable<ICommonMenuItem> menuItems)
        {
            foreach (var menuItem in menuItems)
            {
                menuItem.RaiseCanExecuteChanged();
            }
        }
    }
}
