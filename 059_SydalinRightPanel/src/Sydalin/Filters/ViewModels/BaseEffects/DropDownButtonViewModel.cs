/*
 * A drop-down for one numeric filter parameter: each whole number of the range is offered as text,
 * and the picked one goes back to the filter as a double.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.MVVM;
using Sydalin4.Filters.ViewModels;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A drop-down of a filter: its items are the whole values of the parameter's range, its title
    /// the chosen one.
    /// </summary>
    public class DropDownButtonViewModel : ObservableItem
    {
        private readonly FilterViewModel _filter;
        private readonly IEffectDTO _effect;

        public DropDownButtonViewModel(FilterViewModel filter, IEffectDTO effect)
        {
            _filter = filter;
            _effect = effect;
            // Min and max are cut to whole numbers before counting: min 1 and max 4 give items 1,
            // 2, 3, 4; min 0.5 and max 3 give start 0 and count (int)2.5 + 1 = 3, so items 0, 1,
            // 2.
            Items = Enumerable.Range((int)effect.MinValue, (int)(effect.MaxValue - effect.MinValue) + 1)
                              .Select(value => value.ToString(CultureInfo.InvariantCulture)).ToList();
        }

        public string Caption => _effect.Name;

        public List<string> Items { get; }

        public string Title
        {
            // Both directions use the invariant culture, so an item string parses back to the same
            // number whatever the user's locale.
            get => _filter.GetEffectValue(_effect).ToString(CultureInfo.InvariantCulture);
            set
            {
                _filter.SetEffectParameter(_effect, double.Parse(value, CultureInfo.InvariantCulture));
                RaisePropertyChanged(nameof(Title));
            }
        }

        public string GetName() => _effect.ParamName;
    }
}
