/*
 * Onboarding page introducing looks. Like the other text-only pages, it creates its view, makes
 * itself the data context, and returns translated header and body text on each read.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingLooksViewModel : OnboardingBaseViewModel
    {
        public string Header
        {
            get
            {
                return TranslatorExtension.Translate("Do more with a single click");
            }
        }
        public string Text
        {
            get
            {
                return TranslatorExtension.Translate("Access the Looks Panel to see dozens of quick and beautiful looks, developed in partnership with famous photographers.");
            }
        }

        public OnboardingLooksViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) :
            base(itemsCallBack, itemIndex)
        {
            // Without this data context, the view's bindings to Header and Text would have no
            // source.
            _itemView = new OnboardingLooksView();
            _itemView.DataContext = this;
        }
    }
}
