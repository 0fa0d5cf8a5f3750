using Common.MVVM;

namespace Sydalin.Filters.ViewModels.FiltersGroup
{
    /// <summary>
    /// The filters part of the right panel.
    /// </summary>
    public abstract class BaseFiltersGroupViewModel : ObservableItem
    {
    }
}
