/*
 * Builds SelectableMenuItem entries that all share one command, and keeps their checked flags in
 * line with a selected value. Derived classes supply the command's execute and can-execute logic.
 * They add the created items to Items, handle the click in MenuItemSelectedExecute and call
 * UpdateIsChecked with the new selection.
 */
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Common.UI.DataModels.Abstract
{
    public abstract class SelectableMenuItemsCollection : MenuItemsCollection
    {
        private readonly DelegateCommand<ICommonMenuItem> _menuItemSelectedCommand;

        protected SelectableMenuItemsCollection()
        {
            // A single command instance is handed to every item made by CreateMenuSelectableItem,
            // so raising its CanExecuteChanged affects all of them at once.
            _menuItemSelectedCommand = new DelegateCommand<ICommonMenuItem>(MenuItemSelectedExecute, MenuItemSelectedCanExecute);
        }

        protected virtual void UpdateIsChecked<TItemData>(TItemData selectedItemData)
        {
            UpdateIsChecked(Items, selectedItemData);
        }

        protected virtual void UpdateIsChecked(object selectedItemData)
        {
            UpdateIsChecked(Items, selectedItemData);
        }
        protected abstract void MenuItemSelectedExecute(ICommonMenuItem menuItem);

        protected abstract bool MenuItemSelectedCanExecute(ICommonMenuItem menuItem);
        protected virtual void UpdateIsChecked<TItemData>(IEnumerable<ICommonMenuItem> items, TItemData selectedItemData)
        {
            // Only SelectableMenuItem entries are touched, so other item kinds keep their flags.
            // Every such item's ItemData must cast to TItemData, or the cast throws.
            foreach (SelectableMenuItem menuItem in items.OfType<SelectableMenuItem>())
            {
                menuItem.IsChecked = AreEqual(selectedItemData, (TItemData)menuItem.ItemData);
            }
        }

        protected virtual void UpdateIsChecked(IEnumerable<ICommonMenuItem> items, object selectedItemData)
        {
            foreach (SelectableMenuItem menuItem in items.OfType<SelectableMenuItem>())
            {
                // Compares references with ==, so boxed values or equal but distinct objects do
                // not match. The generic overload uses value equality instead.
                menuItem.IsChecked = menuItem.ItemData == selectedItemData;
            }
        }

        protected List<ICommonMenuItem> CreateMenuSelectableItems<TItemData>(IEnumerable<TItemData> itemDataList, System.Func<TItemData, string> captionGeneratorFunc)
        {
            return new List<ICommonMenuItem>(itemDataList.Select(itemData =>
            {
                string caption = captionGeneratorFunc(itemData);
                return CreateMenuSelectableItem(itemData, caption);
            }));
        }

        protected SelectableMenuItem CreateMenuSelectableItem(object itemData, string caption)
        {
            return new SelectableMenuItem(itemData, caption, _menuItemSelectedCommand);
        }

        protected static bool AreEqual<TItemData>(TItemData x, TItemData y)
        {
            return EqualityComparer<TItemData>.Default.Equals(x, y);
        }
    }
}
