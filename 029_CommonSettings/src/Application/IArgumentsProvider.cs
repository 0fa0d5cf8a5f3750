/*
 * Declares how startup code reads launch arguments: the raw argument list, an app URL id, a
 * single-instance argument, several yes-or-no startup checks and a catalog path lookup.
 */
using System.Collections.Generic;

namespace Common.Settings.Application
{
    public interface IArgumentsProvider
    {
        IReadOnlyCollection<string> Args { get; }
        string AppUrlId { get; }
        string EnsureSingleInstanceArgument { get; }
        bool CheckCreateDefaultDebugSettings();
        bool CheckEnsureSingleInstance();
        bool IsShutdownNeeded();
        bool IsStaredFromUrl();
        bool IsLaunchFromSystemNotification();
        string GetCatalogPathFromArgs(string defaultCatalogExtesion);
    }
}
