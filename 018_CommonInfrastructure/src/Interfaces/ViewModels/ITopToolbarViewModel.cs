/*
 * Declares a toolbar view model that switches onboarding view on or off.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface ITopToolbarViewModel
    {
        void SetOnboardingView(bool isOnboardingView);
    }
}
