/*
 * Declares the main navigation model: setting the first view, showing a trial view with a bool
 * result, onboarding state, closing, and events carrying the new view.
 */
using System;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface INavigationModel
    {
        void SetFirstActivatedView();
        Task<bool> ShowTrialViewAsync();
        void SetLoadAfterOnboardingState(bool state);
        void Close();
        void ChangePanelVisibilityOnModuleChanged();

        event Action<Object> CurrentViewChanged;
        event Action<Object> CurrentLeftPanelViewModelChanged;

        void ShowTutorialNotification();
    }
}
