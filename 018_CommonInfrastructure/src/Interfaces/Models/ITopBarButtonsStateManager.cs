/*
 * Applies a TopBarButtonsState for a view with an isPhotoshopPlugin flag; it has the same shape as
 * ISettingsButtonsStateManager.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface ITopBarButtonsStateManager
    {
        void SetState(NavigationToViewEnum view, TopBarButtonsState topBarButtonsState, bool isPhotoshopPlugin);
    }
}
