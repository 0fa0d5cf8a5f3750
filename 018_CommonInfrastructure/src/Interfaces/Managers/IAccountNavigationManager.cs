using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Managers;
/// <summary>
/// GetCurrentModule returns None outside account mode, so IsCurrentModule(None) can be true outside
/// it.
/// </summary>
public interface IAccountNavigationManager
{
    /// <summary>
    /// The target account view is passed as a NavigationToAccountViewEnum.
    /// </summary>
    Task NavigateToAccountViewAsync(NavigationToAccountViewEnum accountView);
    
    /// <summary>
    /// Checks if the specified module type is currently active.
    /// </summary>
    /// <param name="accountView">The account module type to check.</param>
    /// <returns>True if the specified module type is currently active, otherwise false.</returns>
    bool IsCurrentModule(NavigationToAccountViewEnum accountView);
    
    /// <summary>
    /// Checks if the current application mode is set to account mode.
    /// </summary>
    /// <returns>True if the application is in account mode, otherwise false.</returns>
    bool IsAccountMode();
    
    /// <summary>
    /// Retrieves the currently active account view for navigation, if applicable.
    /// </summary>
    /// <returns>The current account view or None if the application is not in account mode.</returns>
    NavigationToAccountViewEnum GetCurrentModule();
}
