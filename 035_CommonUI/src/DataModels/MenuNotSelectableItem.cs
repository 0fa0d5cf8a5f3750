/*
 * Menu item model with no members of its own: each constructor forwards name, command or item data
 * to CommonMenuItem. Code can tell it apart from MenuSelectableItem only by its type.
 */
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;

namespace Common.UI.DataModels
{
    public class MenuNotSelectableItem : CommonMenuItem
    {
        public MenuNotSelectableItem()
        {

        }

        public MenuNotSelectableItem(string name) : base(name)
        {
        }

        public MenuNotSelectableItem(string name, DelegateCommandBase command) : base(name, command)
        {
        }

        public MenuNotSelectableItem(object itemData, string name, DelegateCommandBase command) : base(itemData, name, command)
        {
        }
    }
}
