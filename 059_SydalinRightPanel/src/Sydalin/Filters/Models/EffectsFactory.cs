/*
 * Turns a filter's parameter descriptions into the control view models the right panel shows, in
 * the order the filter model lists them.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Sydalin.Filters.Interfaces;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.Filters.ViewModels;

namespace Sydalin.Filters.Models
{
    /// <summary>
    /// A slider, checkbox or drop-down for each shown parameter; the other kinds (textures and
    /// other buffers) have no control here.
    /// </summary>
    public class EffectsFactory : IEffectsFactory
    {
        public List<ObservableItem> CreateEffects(FilterViewModel filter)
        {
            var result = new List<ObservableItem>();
            // Hidden parameters are skipped before their type is looked at, so a hidden slider
            // gets no control either; each control keeps the filter view model so it can read and
            // set its value.
            foreach (var effect in filter.GetModel().Effects.Where(effect => !effect.IsHidden))
            {
                // A type with no case here gets no placeholder, so the list can be shorter than
                // the number of visible parameters.
                switch (effect.EffectType)
                {
                    case EffectType.Slider:
                        result.Add(new SliderViewModel(filter, effect));
                        break;
                    case EffectType.Checkbox:
                        result.Add(new CheckboxViewModel(filter, effect));
                        break;
                    case EffectType.Combobox:
                        result.Add(new DropDownButtonViewModel(filter, effect));
                        break;
                }
            }

            return result;
        }
    }
}
