/*
 * Menu item type with no command or data. MenuItemsCollection keeps one shared instance of it as
 * its separator.
 */
using Common.UI.DataModels.Abstract;

namespace Common.UI.DataModels
{
    public class MenuSeparator : CommonMenuItem
    {
        public MenuSeparator()
        {
        }

        public MenuSeparator(string name) : base(name)
        {
        }
    }
}
