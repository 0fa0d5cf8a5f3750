/*
 * Contract for reacting when navigation moves to a NavigationToViewEnum module.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Managers;

public interface IPanelsVisibilityNavigationHandler
{
    void OnNavigateToModule(NavigationToViewEnum view);
}
