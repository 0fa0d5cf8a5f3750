/*
 * Base for instrument models that hold brush settings and one filter type. They track whether the
 * mask tab is shown and whether the filter is locked or missing from the lite version. The
 * constructor subscribes to the availability provider, so IsFilterTypeInLockedTools is recomputed
 * on each NotSupportedFiltersUpdated; until the first such event it stays false. The navigation
 * methods set IsMaskTab and publish SplitCompareEnabled through the Prism event aggregator. The
 * mask hooks are empty or return fresh default MaskSettings for subclasses to override.
 */
using System;
using System.Linq;
using Common.Core.Models.Instruments.Settings;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Cursors;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics.Special;
using Prism.Events;

namespace Common.Core.Models.Instruments
{
    public abstract class BaseInstrumentModel : IInstrumentModel, IAnalyticsSender
    {
        /// <summary>
        /// Subclasses may replace this; BrushSettings returns whatever this property yields at that
        /// moment.
        /// </summary>
        protected virtual InstrumentBrushSettings Settings { get; set; } = new();
        private readonly IEventAggregator _eventAggregator;
        private readonly IDescriptionInfoProvider _descriptionInfoProvider;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;

        protected BaseInstrumentModel(FilterType filterType, IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator, IDescriptionInfoProvider descriptionInfoProvider)
        {
            FilterType = filterType;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
            _eventAggregator = eventAggregator;
            _descriptionInfoProvider = descriptionInfoProvider;
            // The locked-tools flag changes only in this handler, never at construction.
            _filtersAvailabilityProvider.NotSupportedFiltersUpdated += NotSupportedFiltersUpdated;
        }

        private void NotSupportedFiltersUpdated()
        {
            // Recomputed from the provider's whole list each time, so the flag also turns false
            // when the filter leaves the list.
            IsFilterTypeInLockedTools = _filtersAvailabilityProvider.NotSupportedFilters.OrEmptyIfNull().Contains(FilterType);
        }

        public IInstrumentBrushSettings BrushSettings => Settings;
        public FilterType FilterType { get; }

        public virtual void SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent, object additionalData = null)
        {
            // Sends through the static analytics helper; subclasses can override to add or change
            // data.
            Web.Helpers.Analytics.Send(analyticsEvent, additionalData);
        }
        public bool IsMaskTab { get; private set; } = false;
        public bool IsFilterTypeInLockedTools { get; private set; } = false;
        /// <summary>
        /// Only NavigateToAdjustments updates this flag.
        /// </summary>
        public bool IsFilterInLiteVersion { get; private set; } = false;

        /// <summary>
        /// Raised only by RaiseHistoryValueUpdated, with the three values packed into one tuple.
        /// </summary>
        public event Action<(float feather, float expand, float density)>? HistoryValueUpdated;

        public virtual void NavigateToMask()
        {
            this.IsMaskTab = true;
            // Split compare is always switched off on the mask tab.
            this._eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
        }
        public virtual void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex)
        {
            this.IsMaskTab = false;
            // The lite-version check is refreshed on each visit to adjustments, not driven by
            // provider events like the locked flag; the two tab index arguments are not used here.
            this.IsFilterInLiteVersion = this._filtersAvailabilityProvider.NotSupportedLiteVersionFilters.OrEmptyIfNull().Contains(this.FilterType);
            // Publishes AllowsSplitCompare, which is true unless a subclass overrides it.
            this._eventAggregator.GetEvent<SplitCompareEnabled>().Publish(AllowsSplitCompare);
        }

        /// <summary>
        /// Empty hooks that subclasses may override.
        /// </summary>
        public virtual void NavigateToSunRays() { }
        public virtual void OnEditUpdated() { }

        /// <summary>
        /// Works for any filter type passed in, not only this model's FilterType.
        /// </summary>
        public IDescriptionInfo GetDescriptionInfo(FilterType filterType)
        {
            return this._descriptionInfoProvider.GetDescriptionInfo(filterType);
        }

        public void RaiseHistoryValueUpdated(float feather, float expand, float density)
        {
            HistoryValueUpdated?.Invoke((feather, expand, density));
        }

        /// <summary>
        /// The base versions ignore all arguments, including saveToHistory.
        /// </summary>
        public virtual void SetMaskFeather(float feather, float expand, float density, bool saveToHistory = false)
        {
        }

        public virtual void SetMaskExpand(float feather, float expand, float density, bool saveToHistory = false)
        {
        }

        /// <summary>
        /// Returns a new default instance on each call, so callers do not share one object.
        /// </summary>
        public virtual MaskSettings GetMaskSettingForLayer()
        {
            return new MaskSettings();
        }

        public virtual MaskSettings GetMaskSettingForEdit(string editId)
        {
            return new MaskSettings();
        }
        public abstract string EditId { get; }

        public virtual void PrepareModelForEditMask() { }

        /// <summary>
        /// The base model never reports a change.
        /// </summary>
        public virtual bool IsFilterChanged()
        {
            return false;
        }

        public virtual bool AllowsSplitCompare => true;
    }
}
