/*
 * Final onboarding page. It shows a progress bar while folders load, then swaps it for a button
 * that ends onboarding through the host callback. The constructor gives the host a progress
 * handler and subscribes to an import-finished event on the shared event aggregator. Either
 * progress reaching 100 or that event flips the two visibility flags. Progress is truncated to
 * whole numbers, and ReadingProgress renders it as a percent string.
 */
using System;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;

using Common.Localizer.Helpers;

using Prism.Commands;
using System.Windows.Input;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingLetsGoViewModel : OnboardingBaseViewModel
    {
        /// <summary>
        /// Every assignment in this class keeps this flag the opposite of _progressBarVisible: the
        /// bar shows first, and the button shows once loading ends.
        /// </summary>
        private bool _letsGoVisible;
        private bool _progressBarVisible;

        private double _progressBarValue;

        private ICommand _letsGo;

        public ICommand LetsGo
        {
            get
            {
                return _letsGo ?? (_letsGo = new DelegateCommand(LetsGoExecute));
            }
        }

        public string LetsGoText
        {
            get
            {
                return TranslatorExtension.Translate("Let's go");
            }
        }

        public string Header
        {
            get
            {
                return TranslatorExtension.Translate("Make it WOW!");
            }
        }
        public string Text
        {
            get
            {
                return TranslatorExtension.Translate("Sydalin is ready to help you make incredible images and organize your memories in an easy way.");
            }
        }

        public double ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                RaisePropertyChanged("ProgressBarValue");
                // ReadingProgress is derived from this value, so its change must be raised too, or
                // the percent text would stay stale.
                RaisePropertyChanged("ReadingProgress");
            }
        }

        public string ReadingProgress
        {
            get
            {
                // A value of 42 shows as 42%; the setter already receives truncated numbers from
                // OnLoadProgressChange.
                return $"{Math.Truncate(_progressBarValue).ToString()}%";
            }
        }

        public bool LetsGoVisible
        {
            get
            {
                return _letsGoVisible;
            }
            set
            {
                _letsGoVisible = value;
                RaisePropertyChanged("LetsGoVisible");
            }
        }

        public bool ProgressBarVisible
        {
            get
            {
                return _progressBarVisible;
            }
            set
            {
                _progressBarVisible = value;
                RaisePropertyChanged("ProgressBarVisible");
            }
        }

        public OnboardingLetsGoViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) :
            base(itemsCallBack, itemIndex)
        {
            _itemView = new OnboardingLetsGoView();
            _itemView.DataContext = this;

            // Gives the host the handler to call with load progress; when and how often it is
            // called is up to the host.
            _itemsCallBack.SetLoadProgressCallBack(OnLoadProgressChange);

            // A second path to the finished state, so the button appears even if progress never
            // reports 100.
            EventContainer.EventInstance.EventAggregator.GetEvent<FinishImportFolder>().Subscribe(OnImportFinished);

            ProgressBarVisible = true;
            LetsGoVisible = false;
        }

        private void OnImportFinished()
        {
            ProgressBarVisible = false;
            LetsGoVisible = true;
        }

        private void LetsGoExecute()
        {
            // Ending onboarding is left entirely to the host callback.
            _itemsCallBack.FinishOnboarding();
        }

        private void OnLoadProgressChange(double progress)
        {
            ProgressBarValue = Math.Truncate(progress);

            // Compares the truncated value, so 99.9 keeps the bar showing, and only 100 or more
            // reveals the button.
            if (Math.Truncate(progress) >= 100.0)
            {
                ProgressBarVisible = false;
                LetsGoVisible = true;
            }
        }
    }
}
