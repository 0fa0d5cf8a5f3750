/*
 * Forwards each reported percentage to the onboarding main view model, which hands it to whatever
 * progress callback a step registered. A null view model turns reports into no-ops.
 */
using Common.Infrastructure.DataModels.Abstract;
using Sydalin.DAM.Onboarding.ViewModels;

namespace Sydalin.DAM.Onboarding.Progresses
{
    public class OnboardingProgressReporter : ProgressReporter
    {
        private readonly OnboardingMainViewModel _onboardingMainViewModel;

        public OnboardingProgressReporter(OnboardingMainViewModel onboardingMainViewModel)
        {
            _onboardingMainViewModel = onboardingMainViewModel;
        }

        protected override void ReportProgress(double progressPercentage)
        {
            _onboardingMainViewModel?.SetLoadProgress(progressPercentage);
        }
    }
}
