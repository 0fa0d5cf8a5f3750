using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Events.Navigation;

/// <summary>
/// Published with the right panel tab the application navigates to.
/// </summary>
public class NavigationToModuleRightPanelEvent : Prism.Events.PubSubEvent<NavigationToViewRightPanelEnum>
{
}
