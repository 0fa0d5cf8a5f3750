/*
 * Content-only onboarding step about workspaces: the constructor creates its view and sets this
 * model as its DataContext. The view reads a header and body that are translated again on each
 * read. No commands are defined here, so navigation comes from the host's Next and Back.
 */
using Common.Localizer.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    class OnboardingWorkspacesViewModel : OnboardingBaseViewModel
    {
        public string Header => TranslatorExtension.Translate("Speed up your workflow with workspaces");
        public string Text => TranslatorExtension.Translate("Different types of photography need different tools. With workspaces, you have quick access to the filters that are most suitable for your type of photography. Pick what’s right for your image and style.");

        public OnboardingWorkspacesViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingWorkspacesView();
            _itemView.DataContext = this;
        }
    }
}
