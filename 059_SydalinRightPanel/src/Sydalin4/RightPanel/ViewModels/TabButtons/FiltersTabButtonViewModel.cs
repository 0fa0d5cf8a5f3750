using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Sydalin4.Filters.ViewModels;

namespace Sydalin4.RightPanel.ViewModels.TabButtons
{
    /// <summary>
    /// A right-panel tab button for one group of filters; the selected tab shows its filters.
    /// </summary>
    public class FiltersTabButtonViewModel : ObservableItem
    {
        private bool _isSelected;

        public FiltersTabButtonViewModel(FilterGroupType type, List<FilterViewModel> filters)
        {
            Type = type;
            Filters = filters;
        }

        public FilterGroupType Type { get; }

        public List<FilterViewModel> Filters { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
