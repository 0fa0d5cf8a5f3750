/*
 * Applies filter and effect edits to an image document through the layers manager and records most
 * committed edits as history steps, usually with translated text. Committed operations change the
 * layer first and then add a history step, so each step describes the state after the change. The
 * Preview methods and a few setters (opacity, wrap, selection) only forward to the layers manager
 * and add no step. Some operations also send analytics events or publish a UI event. Effects are
 * found by parameter name through a depth-first search of a filter and its sub-filters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.History;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using MiplWrapper;

namespace Common.Core.Services
{
    public class FiltersService
    {
        private readonly IHistoryService _historyService;
        private readonly ILayersManager _layersManager;
        private readonly IHistoryStepNamesProvider _stepNamesProvider;

        /// <summary>
        /// Upper limit on visible filters per layer, checked by CanAddFilter; filters with IsHidden
        /// set are not counted.
        /// </summary>
        private static int MaxFiltersCount
        {
            get { return 50; }
        }

        /// <summary>
        /// History service and layers manager are checked with OrThrowIfNull; stepNamesProvider is
        /// stored as given and is only called by DeleteFilter and DeleteAllFilters.
        /// </summary>
        public FiltersService([NotNull] IHistoryService historyService, [NotNull] ILayersManager layersManager, IHistoryStepNamesProvider stepNamesProvider)
        {
            _historyService = historyService.OrThrowIfNull("historyService");
            _layersManager = layersManager.OrThrowIfNull("layersManager");
            _stepNamesProvider = stepNamesProvider;
        }

        public int DefaultAmount
        {
            get { return 1; }
        }

        #region Filters

        /// <summary>
        /// Удаляем фильтр
        /// </summary>
        /// <param name="document"></param>
        /// <param name="filter"></param>
        /// <param name="cancellationToken"></param>
        public void DeleteFilter(IImageDocument document, IFilterDTO filter, CancellationToken cancellationToken)
        {
            // ID and Name are read once into locals and used for the removal and the step text
            // below.
            var filterId = filter.ID;
            var filterName = filter.Name;
            _layersManager.RemoveFilter(document, filterId, cancellationToken);

            var text = _stepNamesProvider.GetDeleteFilterText(filterName);

            // The step is added after RemoveFilter, so it records the state without the filter.
            _historyService.AddStep(text, cancellationToken);

            // FilterResetChanged is published with no payload; analytics receives NameOriginal
            // rather than the display Name, plus the document Guid.
            Infrastructure.Logics.EventContainer.EventInstance.EventAggregator.GetEvent<Infrastructure.Events.FiltersCommandEvents.FilterResetChanged>().Publish();
            Analytics.SendAsync(AnalyticsEventsEnum.DeletedFilter, filter.NameOriginal, document.Guid);
        }

        /// <summary>
        /// Удаляем все фильтры
        /// </summary>
        public void DeleteAllFilters(IImageDocument document, ILayer layer, CancellationToken cancellationToken)
        {
            // Switches to the adjust module and pumps the Windows Forms message queue with
            // DoEvents, so messages already queued by the navigation are handled before all
            // filters of the layer are removed.
            Infrastructure.Logics.NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.AdjustView);
            System.Windows.Forms.Application.DoEvents();

            _layersManager.RemoveAllFilter(document, layer.ID, cancellationToken);

            var text = _stepNamesProvider.DeleteAllFiltersText(layer.Name);

            _historyService.AddStep(text, cancellationToken);
        }

        /// <summary>
        /// filterName only labels the history step; the layers manager decides what is added from
        /// filterType. Pass saveToHistory false to add the filter without a step.
        /// </summary>
        public IFilterDTO AddFilter(IImageDocument document, FilterType filterType, string filterName, bool saveToHistory = true)
        {
            var filter = _layersManager.AddFilter(document, filterType);

            if (saveToHistory)
            {
                // The template is translated before the name is inserted, so translations keep the
                // {0} placeholder; a filter named "Curves" gives "Curves: Added Filter" in
                // English.
                var text = string.Format(TranslatorExtension.Translate("{0}: Added Filter"), filterName);
                _historyService.AddStep(text, document.CancellationToken);
            }

            return filter;
        }

        /// <summary>
        /// Сбрасывает параметры у фильтра
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="document"></param>
        /// <param name="saveHistory"></param>
        public void ResetFilter(IImageDocument document, IFilterDTO filter, bool saveHistory = true)
        {
            // The layer comes from filter.ParentLayerID, not from the document's current layer.
            _layersManager.ResetFilter(document, filter.ParentLayerID, filter.ID, document.CancellationToken);
            if (saveHistory)
            {
                var text = string.Format(TranslatorExtension.Translate("{0}: Reset"), filter.Name);
                _historyService.AddStep(text, document.CancellationToken);
            }
        }

        public void AdvancedSettingsOpen(string filterName, string photoId)
        {
            Analytics.SendAsync(AnalyticsEventsEnum.AdvancedSettingsOpen, filterName, photoId);
        }

        public void FilterQuickCompare(string filterName, string photoId)
        {
            Analytics.SendAsync(AnalyticsEventsEnum.FilterQuickCompare, filterName, photoId);
        }

        #endregion

        #region Mode, Enable/Disable, Opacity

        public void SetBlendMode(IImageDocument document, uint layerID, IFilterDTO filter, MiplBlendMode blendMode)
        {
            _layersManager.SetFilterBlendMode(document, layerID, filter.ID, blendMode);

            // The translated enum name becomes the step's value, shown next to the "{0}: Blend"
            // description.
            var newValue = TranslatorExtension.Translate(blendMode.ToString());

            var text = string.Format(TranslatorExtension.Translate("{0}: Blend"), filter.Name);
            _historyService.AddStep(new AddStepParameters(text, newValue, true), document.CancellationToken);
        }

        /// <summary>
        /// Сбрасываем все фильтры на слое
        /// </summary>
        /// <param name="document"></param>
        /// <param name="layerName"></param>
        public void ResetAllFilters(IImageDocument document, string layerName)
        {
            // The reset targets document.CurrentLayer; layerName only labels the history step.
            _layersManager.ResetAllFilters(document, document.CurrentLayer.ID, document.CancellationToken);
            var text = string.Format(TranslatorExtension.Translate("{0}: Filters resetted"), layerName);
            _historyService.AddStep(text, document.CancellationToken);

            // Analytics receives a null name and an empty string id for this event.
            Analytics.SendAsync(AnalyticsEventsEnum.ResetAll, null, string.Empty);
        }

        public void SelectedFilter(IImageDocument document, IFilterDTO filter)
        {
            var filterId = filter.ID;
            _layersManager.SelectFilter(document, filterId);
        }

        public void SetFilterOpacity(IImageDocument document, uint layerID, uint filterID, double opacity)
        {
            // Unlike SetFiltersAmount, no history step is recorded for an opacity change.
            _layersManager.SetFilterOpacity(document, layerID, filterID, opacity);
        }

        public void SetFiltersAmount(IImageDocument document, uint layerID, double newAmount)
        {
            _layersManager.SetFiltersAmount(document, layerID, newAmount);
            // The amount is a fraction shown as a truncated percentage: 0.755 * 100 = 75.5, cast
            // to int gives 75, so the step ends in "75".
            _historyService.AddStep(document.CurrentLayer.Name + TranslatorExtension.Translate(": Filters Amount + ") + ((int)(newAmount * 100)), document.CancellationToken);
        }

        public void SetFilterEnabled(IImageDocument document, uint layerID, uint filterID, string filterName, bool isEnable)
        {
            _layersManager.SetFilterEnabled(document, layerID, filterID, isEnable);
            // The translation template is chosen by isEnable before the filter name is inserted.
            var text = string.Format(isEnable ? TranslatorExtension.Translate("{0}: Enabled") : TranslatorExtension.Translate("{0}: Disabled"), filterName);

            _historyService.AddStep(text, document.CancellationToken);
        }

        public void SetFilterWrapped(IImageDocument document, uint layerID, uint filterID, bool isFilterWrapped)
        {
            _layersManager.SetFilterWrapped(document, layerID, filterID, isFilterWrapped);
        }

        /// <summary>
        /// Для предпросмотра перетаскивания "ручек" опасити
        /// </summary>
        /// <param name="document"></param>
        /// <param name="layerID"></param>
        /// <param name="filterID"></param>
        /// <param name="newOpacity"></param>
        public void PreviewUpdateOpacity(IImageDocument document, uint layerID, uint filterID, double newOpacity)
        {
            // Preview counterpart of SetFilterOpacity for dragging; nothing is written to history.
            _layersManager.PreviewSetOpacityFilter(document, layerID, filterID, newOpacity);
        }

        /// <summary>
        /// Для предпросмотра перетаскивания "ручек" усиления эффекта
        /// </summary>
        /// <param name="document"></param>
        /// <param name="layerID"></param>
        /// <param name="newAmount"></param>
        public void PreviewUpdateFiltersAmount(IImageDocument document, uint layerID, double newAmount)
        {
            // Preview counterpart of SetFiltersAmount; only SetFiltersAmount records a step.
            _layersManager.PreviewSetFiltersAmount(document, layerID, newAmount);
        }

        #endregion

        /// <summary>
        /// Moves a filter of the current layer over moveOverFilter. When the target cannot be
        /// changed, the nearest changeable filter after it in list order is used instead: for [A
        /// fixed, B fixed, C, D] with target A, C is used. If there is none, or the target is the
        /// moved filter itself, nothing happens and no step is added.
        /// </summary>
        public void ReorderFilter(IImageDocument document, IFilterDTO filter, IFilterDTO moveOverFilter)
        {
            var lst = document.CurrentLayer.FiltersGroup.Filters;
            var filterId = filter.ID;
            var overFilter = moveOverFilter;

            if (overFilter.IsFilterUnchangeable)
            {
                overFilter = lst.SkipWhile(x => x.ID != moveOverFilter.ID)
                    .SkipWhile(x => x.IsFilterUnchangeable)
                    .FirstOrDefault();
            }
            if (overFilter != null && overFilter.ID != filterId)
            {
                _layersManager.MoveFilter(document, filterId, overFilter.ID);
                // The filter and its index are looked up after MoveFilter, and the index gets one
                // added to give a 1-based position. A missing filter gives a null name and
                // position 0 (-1 + 1).
                var currentfilter = lst.FirstOrDefault(x => x.ID == filterId);
                var text = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"), currentfilter?.Name, lst.IndexOf(currentfilter) + 1);

                _historyService.AddStep(text, document.CancellationToken);
            }
        }
        
        public bool CanAddFilter(IImageDocument document)
        {
            // With 50 or more visible filters on the current layer this returns false.
            return _layersManager != null && document.CurrentLayer.FiltersGroup.Filters.Count(f => !f.IsHidden) < MaxFiltersCount;
        }

        #region Effects

        /// <summary>
        /// The optional data is always applied; the step is optional. White balance and styles
        /// steps also carry OptionalDataInfo as the shown value, while other filter types record
        /// only the name from historyNameBuilder.
        /// </summary>
        public void SetOptionalDataEffect(IImageDocument document, IHistoryNameBuilder historyNameBuilder, FilterType filterType, IEffectDTO effect, bool saveToHistory = true)
        {
            _layersManager.SetParameterOptionalData(document, effect, effect.OptionalData, document.CancellationToken);

            if (!saveToHistory)
            {
                return;
            }

            var filterHistoryName = historyNameBuilder.GetStepName();
            if (filterType == FilterType.WhiteBalance || filterType == FilterType.Styles)
            {
                _historyService.AddStep(new AddStepParameters(filterHistoryName, effect.OptionalDataInfo, true), document.CancellationToken);
            }
            else
            {
                _historyService.AddStep(filterHistoryName, document.CancellationToken);
            }
        }

        /// <summary>
        /// Preview only; the committed path with a history step is SetOptionalDataEffect.
        /// </summary>
        public void PreviewSetOptionalData(IImageDocument document, IEffectDTO effect, object newOptionalData)
        {
            _layersManager.PreviewSetOptionalData(document, effect, newOptionalData);
        }

        /// <summary>
        /// Gets temperature and tint from a pixel colour; the overload below gets them from an
        /// image position. Both then forward to the private overload.
        /// </summary>
        public void SetTemperatureTintFromPixel(IImageDocument document, IFilterDTO filter, PixelRGBFloat pixel)
        {
            var temperatureTint = _layersManager.GetTemperatureTint(document, pixel);
            SetTemperatureTintFromPixel(document, filter, temperatureTint);
        }
        public void SetTemperatureTintFromPixel(IImageDocument document, IFilterDTO filter, Point pixelPosition)
        {
            var temperatureTint = _layersManager.GetTemperatureTint(document, pixelPosition);
            SetTemperatureTintFromPixel(document, filter, temperatureTint);
        }

        /// <summary>
        /// A null result does nothing. Temperature passes through the picker-to-model conversion,
        /// while tint is used as returned. Each found effect goes through SetEffectParameter, so up
        /// to two history steps are added, temperature first.
        /// </summary>
        private void SetTemperatureTintFromPixel(IImageDocument document, IFilterDTO filter, TemperatureTintData temperatureTint)
        {
            if (temperatureTint == null)
            {
                return;
            }

            // Set Temperature
            var temperatureEffect = GetEffect(filter, "Temperature");
            if (temperatureEffect != null)
            {
                SetEffectParameter(document, filter.Name, filter.NameOriginal, temperatureEffect, FiltersHelper.ConvertTemperatureForPickerToModel(temperatureTint.Temperature));
            }

            // Set Tint
            var tintEffect = GetEffect(filter, "Tint");
            if (tintEffect != null)
            {
                SetEffectParameter(document, filter.Name, filter.NameOriginal, tintEffect, temperatureTint.Tint);
            }
        }

        /// <summary>
        /// A step is added only when the layers manager reports that the value changed and
        /// saveToHistory is true. An unchanged value adds no duplicate step.
        /// </summary>
        public void SetEffectParameter(IImageDocument document, string filterName, string filterNameOriginal, IEffectDTO effect, double newValue, bool saveToHistory = true)
        {
            var isParamUpdated = _layersManager.SetEffectParameter(document, effect, newValue);

            if (!isParamUpdated || !saveToHistory)
            {
                return;
            }

            SetEffectUpdatedHistoryStep(document, filterName, effect, newValue);
        }
        
        private void SetEffectUpdatedHistoryStep(IImageDocument document, string filterName, IEffectDTO effect, double value)
        {
            var description = filterName + ": " + effect.Name;
            // The effect's GetHistoryValue formatter is used when set. Otherwise the value is
            // printed in invariant culture, so 0.5 shows as "0.5" in every locale.
            var historyValue = effect.GetHistoryValue != null ? effect.GetHistoryValue?.Invoke(value) : value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            _historyService.AddStep(new AddStepParameters(description, historyValue, true), document.CancellationToken);
        }
        
        /// <summary>
        /// All pairs are applied in one call and recorded as a single step: filterName is the
        /// description and stepDescription is the shown value.
        /// </summary>
        public void UpdateEffects(IImageDocument document, string filterName, string stepDescription, IList<(IEffectDTO effect, double value)> effectValuePairs)
        {            
            _layersManager.SetEffectsParameters(document, effectValuePairs);
            _historyService.AddStep(new AddStepParameters(filterName, stepDescription, true), document.CancellationToken);
        }

        /// <summary>
        /// Для предпросмотра перетаскивания "ручек"
        /// </summary>
        /// <param name="document"></param>
        /// <param name="effect"></param>
        /// <param name="nextValue"></param>
        /// <param name="pixelsType"></param>
        public void PreviewSetEffectParameter(IImageDocument document, IEffectDTO effect, double nextValue, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.All)
        {
            // pixelsType defaults to All; no history step is added.
            _layersManager.PreviewSetEffectParameter(document, effect, nextValue, pixelsType);
        }

        public void PreviewUpdateEffects(IImageDocument document, IList<(IEffectDTO effect, double nextValue)> effectValuePairs)
        {            
            _layersManager.PreviewSetEffectsParameters(document, effectValuePairs);
        }

        #endregion

        /// <summary>
        /// Depth-first search by ParamName: the filter's own effects are checked first, then each
        /// sub-filter recursively in order. The first match wins, and null is returned when no
        /// level has the name.
        /// </summary>
        private IEffectDTO GetEffect(IFilterDTO filter, string effectName)
        {
            var effect = filter.Effects.FirstOrDefault(eff => eff.ParamName == effectName);
            if (effect != null || filter.SubFilters == null)
            {
                return effect;
            }

            foreach (var subFilter in filter.SubFilters)
            {
                effect = GetEffect(subFilter, effectName);

                if (effect != null)
                {
                    return effect;
                }
            }

            return null;
        }
    }
}
