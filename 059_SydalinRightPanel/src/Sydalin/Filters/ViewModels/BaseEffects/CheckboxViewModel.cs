using Common.Core.Interfaces.Filters;
using Common.MVVM;
using Sydalin4.Filters.ViewModels;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A checkbox of a filter, known by its caption; checked is the parameter's maximum, unchecked
    /// its minimum.
    /// </summary>
    public class CheckboxViewModel : ObservableItem
    {
        private readonly FilterViewModel _filter;
        private readonly IEffectDTO _effect;

        public CheckboxViewModel(FilterViewModel filter, IEffectDTO effect)
        {
            _filter = filter;
            _effect = effect;
        }

        public string Caption => _effect.Name;

        public bool IsChecked
        {
            get => _filter.GetEffectValue(_effect) != _effect.MinValue;
            set
            {
                _filter.SetEffectParameter(_effect, value ? _effect.MaxValue : _effect.MinValue);
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
    }
}
