/*
 * Declares a factory that builds the list of items for a context menu.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.MenuItems
{
    public interface IContextMenuItemsFactory
    {
        List<ICommonMenuItem> GetContextMenuItems();
    }
}
