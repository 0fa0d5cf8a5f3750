using System.Collections.Generic;
using Common.MVVM;
using Sydalin4.Filters.ViewModels;

namespace Sydalin.Filters.Interfaces
{
    /// <summary>
    /// Makes the view models of a filter's parameter controls.
    /// </summary>
    public interface IEffectsFactory
    {
        List<ObservableItem> CreateEffects(FilterViewModel filter);
    }
}
