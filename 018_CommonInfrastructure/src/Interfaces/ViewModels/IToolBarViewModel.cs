/*
 * Switches the toolbar into or out of the onboarding view with a single flag.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IToolBarViewModel
    {
        void SetOnboardingView(bool isOnboardingView);
    }
}
