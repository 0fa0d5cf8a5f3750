/*
 * Onboarding page about exporting and sharing. It builds its own view, sets itself as that view's
 * data context, and offers translated caption, header and body strings for it to bind to.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

using Common.Localizer.Helpers;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingExportViewModel : OnboardingBaseViewModel
    {
        /// <summary>
        /// An extra caption alongside Header and Text; like them, it is translated afresh on each
        /// read.
        /// </summary>
        public string Theme
        {
            get
            {
                return TranslatorExtension.Translate("EXPORT & SHARE");
            }
        }

        public string Header
        {
            get
            {
                return TranslatorExtension.Translate("Make sure your photos get seen");
            }
        }
        public string Text
        {
            get
            {
                return TranslatorExtension.Translate("Just click rightmost button to export or share your photos.");
            }
        }

        public OnboardingExportViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) :
           base(itemsCallBack, itemIndex)
        {
            // The view is created here rather than in the base class, so each page chooses its own
            // view type.
            _itemView = new OnboardingExportView();
            _itemView.DataContext = this;
        }
    }
}
