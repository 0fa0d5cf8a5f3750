/*
 * Content-only onboarding step: the constructor builds the matching view bound to this model,
 * which supplies a header and body translated again on each read. It has no commands, so moving on
 * is left to the host.
 */
using Common.Localizer.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    class OnboardingWorkWithFilesViewModel : OnboardingBaseViewModel
    {
        public string Header => TranslatorExtension.Translate("Sydalin & your disk are in full sync");
        public string Text => TranslatorExtension.Translate("Forget importing. All changes to your disk will stay in sync with Sydalin. And vice versa. Sydalin keeps things simple, fast and seamless.");

        public OnboardingWorkWithFilesViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingWorkWithFilesView();
            _itemView.DataContext = this;
        }
    }
}
