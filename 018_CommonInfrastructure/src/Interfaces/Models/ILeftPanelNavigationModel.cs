using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models;
/// <summary>
/// CurrentModeChanged reports the left-panel mode, which SetView sets directly.
/// </summary>
public interface ILeftPanelNavigationModel
{
    event Action<NavigationToViewLeftPanelEnum> CurrentModeChanged;
    
    /// <summary>
    /// Transitions to the specified `NavigationToViewLeftPanelEnum` module or mode.
    /// </summary>
    /// <param name="view">The `NavigationToViewLeftPanelEnum` representing the target module or mode.</param>
    void SetView(NavigationToViewLeftPanelEnum view);
    
    /// <summary>
    /// Determines if the specified `NavigationToViewLeftPanelEnum` is the current operational mode.
    /// </summary>
    /// <param name="view">The `NavigationToViewLeftPanelEnum` mode or module to check.</param>
    /// <returns>True if the specified mode is active, otherwise false.</returns>
    bool IsCurrentMode(NavigationToViewLeftPanelEnum view);
    /// <summary>
    /// Settings are reached through this separate call instead of through a SetView value.
    /// </summary>
    void SetSettingsView();
}
