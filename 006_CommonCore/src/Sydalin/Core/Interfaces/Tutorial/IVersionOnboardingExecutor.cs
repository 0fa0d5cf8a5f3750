using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

namespace Sydalin.Core.Interfaces.Tutorial
{
    /// <summary>
    /// Excutor for version onboarding hints.
    /// </summary>
    public interface IVersionOnboardingExecutor
    {
        /// <summary>
        /// Activity create develop event.
        /// </summary>
        event System.Action DevelopCreated;

        /// <summary>
        /// Hook export event.
        /// </summary>
        event System.Action HookExport;

        /// <summary>
        /// Hook brush event.
        /// </summary>
        event System.Action HookBrush;

        /// <summary>
        /// Hook mode event.
        /// </summary>
        event System.Action<FilterType> HookMode;

        /// <summary>
        /// Suggested Template Selected
        /// </summary>
        event System.Action<string> SuggestedTemplateSelected;

        /// <summary>
        /// Layer Selected
        /// </summary>
        event System.Action LayerSelected;

        /// <summary>
        /// Gen-Erase applied
        /// </summary>
        event System.Action GenEraseApplied;

        /// <summary>
        /// Navigates to filter.
        /// </summary>
        /// <param name="filterType">Filter type.</param>
        /// <param name="analyticsEvent">Open instrument event.</param>
        void NavigateToFilter(FilterType filterType, AnalyticsEventsEnum? analyticsEvent);

        /// <summary>
        /// Navigates to the Templates.
        /// </summary>
        void NavigateToTemplate();
    }
}
