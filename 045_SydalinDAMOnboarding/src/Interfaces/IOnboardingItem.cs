/*
 * One onboarding step: its view and hooks run on entering or leaving.
 */
using System.Windows;

namespace Sydalin.DAM.Onboarding.Interfaces
{
    public interface IOnboardingItem
    {
        FrameworkElement View { get; }

        void NavigateTo(int currentItemIndex);
        void NavigateFrom(int nextItemIndex);
    }
}
