using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.MVVM;
using Sydalin.Filters.Interfaces;

namespace Sydalin4.Filters.ViewModels
{
    /// <summary>
    /// One filter of the right panel; wrapped means its parameters are folded away. The parameters
    /// are read from and set on the filter of the document's current layer; a filter the layer does
    /// not have yet is added to it when one of its parameters is first set.
    /// </summary>
    public class FilterViewModel : ObservableItem
    {
        private readonly IImageDocument _document;
        private readonly IFilterDTO _model;
        private bool _isFilterWrapped = true;

        public FilterViewModel(IImageDocument document, IFilterDTO model, IEffectsFactory effectsFactory)
        {
            _document = document;
            _model = model;
            Effects = effectsFactory.CreateEffects(this);
        }

        public string Name => _model.Name;

        public bool IsFilterWrapped
        {
            get => _isFilterWrapped;
            set => SetProperty(ref _isFilterWrapped, value);
        }

        public List<ObservableItem> Effects { get; }

        public IFilterDTO GetModel() => _model;

        /// <summary>
        /// The default while the layer does not have the filter.
        /// </summary>
        public double GetEffectValue(IEffectDTO effect)
        {
            return (GetLayerFilter()?.GetEffect(effect.ParamName) ?? effect).Value;
        }

        /// <summary>
        /// One history step: adding a missing filter is not a step of its own.
        /// </summary>
        public void SetEffectParameter(IEffectDTO effect, double value)
        {
            var filter = GetLayerFilter() ?? _document.FiltersService.AddFilter(_document, _model.FilterType, _model.Name, false);
            _document.FiltersService.SetEffectParameter(_document, filter.Name, filter.NameOriginal, filter.GetEffect(effect.ParamName), value);
        }

        /// <summary>
        /// The controls read their values again, as after an undo.
        /// </summary>
        public void RefreshValues() => Effects.ForEach(effect => effect.RaisePropertyChanged(string.Empty));

        private IFilterDTO GetLayerFilter() => _document.LayersService.GetCurrentLayer(_document)?.FiltersGroup.FindFilter(_model.FilterType);
    }
}
