/*
 * Reports right-panel state through events for default navigation and for view changes, plus a
 * check of the current mode.
 */
using Common.Infrastructure.Enums;
using System;

namespace Common.Infrastructure.Interfaces.Models
{
	public interface IRightPanelStateReporter
	{
		event Action DefaultViewNavigated;
		event Action<IView> CurrentViewChanged;
		bool IsCurrentMode(NavigationToViewRightPanelEnum mode);
	}
}
