/*
 * Onboarding page introducing the library panel. It supplies translated header and body strings
 * and creates its own view, setting itself as the data context so those strings bind.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingLibraryViewModel : OnboardingBaseViewModel
    {
        public string Header
        {
            get
            {
                return TranslatorExtension.Translate("Access quickly. Manage easily");
            }
        }
        public string Text
        {
            get
            {
                return TranslatorExtension.Translate("Easily browse, locate and manage your photos in the Library Panel. You can find all your pictures there. You will have quick access with our shortcuts.");
            }
        }

        public OnboardingLibraryViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) :
           base(itemsCallBack, itemIndex)
        {
            // Assigning the view fills the base View property that the host displays for this
            // page.
            _itemView = new OnboardingLibraryView();
            _itemView.DataContext = this;
        }
    }
}
