/*
 * Onboarding page about editing tools. It exposes a translated header and body text for binding,
 * builds its own view, and makes itself that view's data context so the bindings resolve against
 * these properties.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingEditingViewModel : OnboardingBaseViewModel
    {
        public string Header
        {
            get
            {
                // Translate is called on every read rather than cached, so each binding refresh
                // goes through the translator again.
                return TranslatorExtension.Translate("Powerful Tools. Always within your reach");
            }
        }
        public string Text
        {
            get
            {
                return TranslatorExtension.Translate("The Edit panel contains everything you need to make your photos shine. Quick & powerful AI based filters can do magic with your photos and achieve professional quality results, fast and easy.");
            }
        }

        public OnboardingEditingViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) :
           base(itemsCallBack, itemIndex)
        {
            // The view must be assigned before its data context is set, because the base View
            // property simply returns this field.
            _itemView = new OnboardingEditingView();
            _itemView.DataContext = this;
        }
    }
}
