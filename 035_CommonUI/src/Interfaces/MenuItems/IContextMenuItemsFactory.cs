using System.Collections.Generic;

namespace Common.UI.Interfaces.MenuItems
{
    /// <summary>
    /// Provides menu items for each given texture under cursor on hover. Need to duplicate for each texture 
    /// because we have to first load item data for each texture and copy it to a view model. 
    /// This way every texture has its own data and can see the changes live.
    /// </summary>
    public interface IContextMenuItemsFactory
    {
        /// <summary>
        /// Get each context item and it's children for current texture
        /// </summary>
        List<ICommonMenuItem> GetContextMenuItems();
    }
}
