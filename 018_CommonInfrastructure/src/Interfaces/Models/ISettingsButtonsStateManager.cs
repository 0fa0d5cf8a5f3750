/*
 * Applies a SettingsButtonsState for a given view, taking an isPhotoshopPlugin flag into account.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface ISettingsButtonsStateManager
    {
        void SetState(NavigationToViewEnum view, SettingsButtonsState topBarButtonsState, bool isPhotoshopPlugin);
    }
}
