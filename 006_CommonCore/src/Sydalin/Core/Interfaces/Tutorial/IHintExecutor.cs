using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Logics.Special;

namespace Sydalin.Core.Interfaces.Tutorial
{
    /// <summary>
    /// Excutor for tutorial hints.
    /// </summary>
    public interface IHintExecutor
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
        /// Navigates to instrument.
        /// </summary>
        /// <param name="viewMode">View mode.</param>
        void NavigateToInstrument(NavigationToViewEnum viewMode);

        /// <summary>
        /// Navigates to export.
        /// </summary>
        void NavigateToExport();

        /// <summary>
        /// Navigates to the Templates.
        /// </summary>
        void NavigateToTemplate();

        /// <summary>
        /// Navigates to the Edits.
        /// </summary>
        void NavigateToEdits();

        /// <summary>
        /// Navigates to the AddLayer.
        /// </summary>
        void NavigateToAddLayer();

        /// <summary>
        /// Navigates to the GenErase.
        /// </summary>
        void NavigateToGenErase();

        /// <summary>
        /// Hooks user changes for some instrument.
        /// </summary>
        /// <param name="filterType">Filter type.</param>
        /// <param name="userAction">User action.</param>
        void HookUserChange(FilterType filterType, IUserAction userAction);

        /// <summary>
        /// Unhooks user changes for some instrument.
        /// </summary>
        /// <param name="filterType">Filter type.</param>
        /// <param name="userAction">User action.</param>
        void UnHookUserChange(FilterType filterType, IUserAction userAction);

        /// <summary>
        /// User selected suggested template.
        /// </summary>
        /// <param name="templateName">Template name.</param>
        void UserSelectSuggestedTemplate(string templateName);

        /// <summary>
        /// User selected Layer.
        /// </summary>
        void UserSelectLayer();

        /// <summary>
        /// User applied Gen-Erase.
        /// </summary>
        void UserApplyGenErase();

        /// <summary>
        /// Export has finished.
        /// </summary>
        void ExportFinished();

        /// <summary>
        /// Instrument has been changed.
        /// </summary>
        /// <param name="filterType">Current instrument view type.</param>
        void InstrumentChanged(FilterType filterType);

        /// <summary>
        /// Brush is hold.
        /// </summary>
        void BrushChanged();
    }
}
