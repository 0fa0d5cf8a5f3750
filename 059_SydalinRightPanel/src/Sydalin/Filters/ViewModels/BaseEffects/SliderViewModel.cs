/*
 * A slider for one filter parameter, bounded by the parameter's range, whose value is read from
 * and written through the filter view model.
 */
using System;
using Common.Core.Interfaces.Filters;
using Common.MVVM;
using Sydalin4.Filters.ViewModels;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A slider of a filter, known by its parameter name; setting the value applies it to the
    /// document.
    /// </summary>
    public class SliderViewModel : ObservableItem
    {
        private readonly FilterViewModel _filter;
        private readonly IEffectDTO _effect;

        /// <summary>
        /// Raised after every set of Value, once the parameter is written and the change announced;
        /// setting the same value again still writes and raises it.
        /// </summary>
        public event Action ValueApplied;

        public SliderViewModel(FilterViewModel filter, IEffectDTO effect)
        {
            _filter = filter;
            _effect = effect;
        }

        public string Caption => _effect.Name;

        public double MinValue => _effect.MinValue;

        public double MaxValue => _effect.MaxValue;

        public double Value
        {
            get => _filter.GetEffectValue(_effect);
            set
            {
                _filter.SetEffectParameter(_effect, value);
                RaisePropertyChanged(nameof(Value));
                ValueApplied?.Invoke();
            }
        }

        public string GetName() => _effect.ParamName;
    }
}
