/*
 * A group of selectable items built from a list of values, with a caption for each value from the
 * supplied function and one shared click command. Clicking an item sets SelectedItem, which
 * rechecks the items so that only the matching ones are checked, and then raises SelectionChanged.
 * Setting SelectedItem from code rechecks the items without raising the event. CanExecuteGroup
 * enables or disables every item at once.
 */
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.UI.DataModels
{
    /// <summary>
    /// Группа SelectableMenuItem
    /// Создается на основе списка элементов, для каждого элемента генерируется SelectableMenuItem с единым действием
    /// Primary-событие - SelectionChanged
    /// </summary>
    /// <typeparam name="TItemData">Тип значений в группе простых селектов</typeparam>
    public class MenuSelectableGroup<TItemData> : SelectableMenuItemsCollection
    {
        private TItemData _selectedItem;

        public event Action<TItemData> SelectionChanged;

        public bool CanExecuteGroup
        {
            get => _canExecuteGroup;
            set
            {
                _canExecuteGroup = value;
                // All items share one command, so the same CanExecuteChanged is raised once per
                // item.
                Items.ForEach(x => x.Command.RaiseCanExecuteChanged());
            }
        }

        public TItemData SelectedItem
        {
            get => _selectedItem;
            set
            {
                bool? isChecked = GetSelectedItemIsChecked(value);
                // Also reruns when the value is unchanged but its item is unchecked. Example:
                // SelectedItem is already A and A was unchecked elsewhere, so setting A again
                // checks it. A value with no matching item gives null and updates only if it
                // differs.
                if (!AreEqual(_selectedItem, value) || (isChecked.HasValue && isChecked == false))
                {
                    _selectedItem = value;
                    UpdateIsChecked(value);
                }
            }
        }

        private bool _canExecuteGroup = true;
        public MenuSelectableGroup(IEnumerable<TItemData> items, Func<TItemData, string> captionGenerator)
        {
            Items.AddRange(CreateMenuSelectableItems(items, captionGenerator));
        }

        protected override bool MenuItemSelectedCanExecute(ICommonMenuItem menuItem) => _canExecuteGroup;

        protected override void MenuItemSelectedExecute(ICommonMenuItem menuItem)
        {
            if (menuItem.ItemData is TItemData typedItemData)
            {
                SelectedItem = typedItemData;
                RaiseSelectionChanged(typedItemData);
            }
        }

        private bool? GetSelectedItemIsChecked(TItemData selectedItem)
        {
            return Items.FirstOrDefault(item => AreEqual(selectedItem, (TItemData)item.ItemData))
                ?.IsChecked;
        }

        private void RaiseSelectionChanged(TItemData newSelectedItem)
        {
            SelectionChanged?.Invoke(newSelectedItem);
        }
    }
}
