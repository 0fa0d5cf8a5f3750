using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Events.Navigation;

/// <summary>
/// Published with the module the application navigates to.
/// </summary>
public class NavigationToModuleEvent : Prism.Events.PubSubEvent<NavigationToViewEnum>
{
}
