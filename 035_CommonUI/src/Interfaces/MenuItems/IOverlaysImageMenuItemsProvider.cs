/*
 * Supplies overlay menu items for a given texture frame.
 */
using Common.Core.Interfaces.Textures;
using System.Collections.Generic;

namespace Common.UI.Interfaces.MenuItems
{
    public interface IOverlaysImageMenuItemsProvider
    {
        /// <summary>
        /// The returned collection is read-only to callers.
        /// </summary>
        IReadOnlyCollection<ICommonMenuItem> GetOverlaysMenuItems(ITextureFrame movingFrameModel);
    }
}
