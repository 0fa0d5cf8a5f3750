/*
 * Start and End each take the right-panel tab to log.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Loggers
{
	public interface INavigationLogger
	{
		void Start(NavigationToViewRightPanelEnum tab);
		void End(NavigationToViewRightPanelEnum tab);
	}
}
