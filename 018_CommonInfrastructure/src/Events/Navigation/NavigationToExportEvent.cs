/*
 * Prism event carrying the NavigationToViewEnum target when navigating to export.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Events.Navigation;

public  class NavigationToExportEvent:Prism.Events.PubSubEvent<NavigationToViewEnum>
{
    
}
