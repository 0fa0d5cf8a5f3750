/*
 * Announces the start of account navigation through a Task-returning event. StartNavigationAsync
 * is internal, so only this assembly can call it.
 */
using Common.Infrastructure.Enums;
using System;
using System.Threading.Tasks;

namespace Common.Infrastructure.Logics;
public interface IAccountNavigationSynchronizer
{
    event Func<NavigationToAccountViewEnum, Task> NavigationStarted;
    internal Task StartNavigationAsync(NavigationToAccountViewEnum mode);
}
