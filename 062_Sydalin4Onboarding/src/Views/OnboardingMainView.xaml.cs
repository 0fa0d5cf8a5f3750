/*
 * Hosts the onboarding view and binds it to the injected OnboardingMainViewModel through its
 * DataContext.
 */
using System.Windows.Controls;
using Sydalin4.Onboarding.ViewModels;

namespace Sydalin4.Onboarding.Views {
    public partial class OnboardingMainView : UserControl {
        #region Ctors

        public OnboardingMainView(OnboardingMainViewModel onboardingMainViewModel) {
            InitializeComponent();
            DataContext = onboardingMainViewModel;
        }

        #endregion
    }
}
