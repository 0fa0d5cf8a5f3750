using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
    /// <summary>
    /// A right-panel tab button for one group of filters.
    /// </summary>
    public class FiltersTabButtonViewModel : ObservableItem
    {
        public FiltersTabButtonViewModel(FilterGroupType type)
        {
            Type = type;
        }

        public FilterGroupType Type { get; }
    }
}
