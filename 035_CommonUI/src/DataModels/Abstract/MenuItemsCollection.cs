/*
 * Read-only collection of menu items, backed by a protected list that derived classes fill. It
 * also exposes one shared separator instance for use between items.
 */
using System.Collections;
using System.Collections.Generic;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;

namespace Common.UI.DataModels.Abstract
{
    public abstract class MenuItemsCollection : ObservableItem, IReadOnlyCollection<ICommonMenuItem>
    {
        static MenuItemsCollection()
        {
            // Created once per process, so every menu that inserts MenuItemsSeparator shares the
            // same item object.
            MenuItemsSeparator = new MenuSeparator();
        }

        public static ICommonMenuItem MenuItemsSeparator { get; private set; }

        protected List<ICommonMenuItem> Items { get; }

        public int Count => Items.Count;

        protected MenuItemsCollection()
        {
            Items = new List<ICommonMenuItem>();
        }

        public IEnumerator<ICommonMenuItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
