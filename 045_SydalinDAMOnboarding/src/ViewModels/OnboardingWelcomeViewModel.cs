/*
 * First onboarding step: supplies its view with header, body and button text, each translated
 * again on every read. Its get-started command asks the host to advance through the callback,
 * which moves only if a next step exists. The constructor builds the view with this model as its
 * DataContext.
 */
using System.Windows.Input;
using Common.Localizer.Helpers;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using Prism.Commands;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    class OnboardingWelcomeViewModel : OnboardingBaseViewModel
    {
        private ICommand _getStarted;

        public string Header => TranslatorExtension.Translate("Your personal everyday photo editor");
        public string Text => TranslatorExtension.Translate("Organize and enjoy your photos. Make them beautiful. Make them memorable. Make them mind-blowing. Sydalin has everything you need. And even more.");
        public string GetStartedButtonText => TranslatorExtension.Translate("Let's get started");

        public ICommand GetStarted => _getStarted ?? (_getStarted = new DelegateCommand(GetStartedExecute));

        public OnboardingWelcomeViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingWelcomeView();
            _itemView.DataContext = this;
        }

        private void GetStartedExecute()
        {
            _itemsCallBack.Next();
        }
    }
}
