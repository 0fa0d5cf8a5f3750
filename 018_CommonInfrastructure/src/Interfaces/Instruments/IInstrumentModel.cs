/*
 * Model behind one instrument, which also sends analytics as an IAnalyticsSender. It pairs a
 * FilterType and an edit id with brush settings and availability flags. It offers navigation
 * between the mask, adjustments and sun-rays views.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface IInstrumentModel : IAnalyticsSender
    {
        IInstrumentBrushSettings BrushSettings { get; }
        FilterType FilterType { get; }
        string EditId { get; }
        bool IsFilterTypeInLockedTools { get; }
        bool IsFilterInLiteVersion { get; }
        bool IsMaskTab { get; }

        IDescriptionInfo GetDescriptionInfo(FilterType filterType);
        void PrepareModelForEditMask();
        void OnEditUpdated();
        bool IsFilterChanged();
        void NavigateToMask();
        /// <summary>
        /// Takes both the previous and the target filter tab index.
        /// </summary>
        void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex);
        void NavigateToSunRays();
    }
}
