/*
 * Shows or hides the onboarding popup; the check for whether this is needed is left to
 * implementers.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IAiAssistantViewModel
    {
        void ShowOnboardingPopupIfNeed();
        void HideOnboardingPopupIfNeed();
    }
}
