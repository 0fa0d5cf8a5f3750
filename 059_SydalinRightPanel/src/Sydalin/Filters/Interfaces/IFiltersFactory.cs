using System.Collections.Generic;
using Common.Core.Interfaces;
using Sydalin4.RightPanel.ViewModels.TabButtons;

namespace Sydalin.Filters.Interfaces
{
    /// <summary>
    /// Makes the right panel's tabs of filter groups for a document.
    /// </summary>
    public interface IFiltersFactory
    {
        List<FiltersTabButtonViewModel> CreateTabs(IImageDocument document, IEffectsFactory effectsFactory);
    }
}
