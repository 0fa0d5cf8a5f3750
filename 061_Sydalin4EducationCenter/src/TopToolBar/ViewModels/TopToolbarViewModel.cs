using Common.Infrastructure.Interfaces.ViewModels;
using Common.MVVM;

namespace Sydalin4.TopToolBar.ViewModels
{
    /// <summary>
    /// The toolbar over the main content; onboarding shows it in its reduced layout.
    /// </summary>
    public class TopToolbarViewModel : ObservableItem, ITopToolbarViewModel
    {
        private bool _isOnboardingView;

        public bool IsOnboardingView
        {
            get => _isOnboardingView;
            private set => SetProperty(ref _isOnboardingView, value);
        }

        public void SetOnboardingView(bool isOnboardingView) => IsOnboardingView = isOnboardingView;
    }
}
