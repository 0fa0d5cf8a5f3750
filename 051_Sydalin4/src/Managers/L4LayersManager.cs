using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Layers;

namespace Sydalin4.Managers
{
    /// <summary>
    /// The layers manager of this program. No document is bound to another here, so no bind
    /// manager is told of mask changes.
    /// </summary>
    public class L4LayersManager : LayersManager
    {
        public L4LayersManager(IUIController uiController, IFiltersInfo filtersInfo, IWorkspacesList workspaceList,
                               IFiltersGroupFactory filtersGroupFactory, ImageSizeCalculator imageSizeCalculator)
            : base(uiController, null, filtersInfo, workspaceList, filtersGroupFactory, imageSizeCalculator)
        {
        }
    }
}
