using System;
using Common.MVVM;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A slider of a filter, known by its name; setting the value applies it.
    /// </summary>
    public class SliderViewModel : ObservableItem
    {
        private readonly string _name;
        private double _value;

        public event Action ValueApplied;

        public SliderViewModel(string name)
        {
            _name = name;
        }

        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
                ValueApplied?.Invoke();
            }
        }

        public string GetName() => _name;
    }
}
