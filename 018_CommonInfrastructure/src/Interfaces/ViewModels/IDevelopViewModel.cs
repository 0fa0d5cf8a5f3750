/*
 * Develop view model that expands a filter or an instrument with a nullable analytics event. It
 * also lets IUserAction callbacks be hooked and unhooked for each FilterType.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IDevelopViewModel
	{
		void ExpandFilter(FilterType filterType, AnalyticsEventsEnum? analyticsEvent);
		/// <summary>
		/// Adds a mask-mode flag and a target navigation view to the arguments that ExpandFilter
		/// takes.
		/// </summary>
		void ExpandInstrument(FilterType filterType, AnalyticsEventsEnum? analyticsEvent, bool navigateToMaskMode, NavigationToViewEnum navigation);

		void HookUserChange(FilterType filterType, IUserAction userAction);
        /// <summary>
        /// Takes the same FilterType and IUserAction parameters as HookUserChange.
        /// </summary>
        void UnHookUserChange(FilterType filterType, IUserAction userAction);
    }
}
