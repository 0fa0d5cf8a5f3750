using Common.Core.Interfaces.Filters;
using Common.MVVM;

namespace Sydalin4.Filters.ViewModels
{
    /// <summary>
    /// One filter of the right panel; wrapped means its sliders are folded away.
    /// </summary>
    public class FilterViewModel : ObservableItem
    {
        private readonly IFilterDTO _model;
        private bool _isFilterWrapped = true;

        public FilterViewModel(IFilterDTO model)
        {
            _model = model;
        }

        public bool IsFilterWrapped
        {
            get => _isFilterWrapped;
            set => SetProperty(ref _isFilterWrapped, value);
        }

        public IFilterDTO GetModel() => _model;
    }
}
