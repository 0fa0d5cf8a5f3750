/*
 * Navigation modes in which panels are hidden, returned as a mutable List.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface IPanelsVisibilitySettings
    {
        List<NavigationToViewEnum> ModesToHidePanels { get; }
    }
}
