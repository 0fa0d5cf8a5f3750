using System.Collections.Concurrent;
using System.Diagnostics;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Writes how long each right panel tab took from Start to End.
    /// </summary>
    internal class NavigationLogger : INavigationLogger
    {
        private readonly ConcurrentDictionary<NavigationToViewRightPanelEnum, Stopwatch> _tabs =
            new ConcurrentDictionary<NavigationToViewRightPanelEnum, Stopwatch>();

        public void Start(NavigationToViewRightPanelEnum tab)
        {
            _tabs[tab] = Stopwatch.StartNew();
        }

        public void End(NavigationToViewRightPanelEnum tab)
        {
            if (_tabs.TryRemove(tab, out var stopwatch))
            {
                Log.Performance($"Navigation {tab} \t{stopwatch.ElapsedMilliseconds} ms");
            }
        }
    }
}
