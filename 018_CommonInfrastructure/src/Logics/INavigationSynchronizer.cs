/*
 * NavigationStarted handlers return Tasks; StartNavigationAsync is internal, so it can only be
 * called from within this assembly.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Logics
{
	public interface INavigationSynchronizer
	{
		event Func<NavigationToViewEnum, Task> NavigationStarted;
		internal Task StartNavigationAsync(NavigationToViewEnum mode);
	}
}
