/*
 * Backs the language picker. On construction it loads the available cultures and the current
 * culture from the Translator singleton and exposes both for binding. Saving stores the chosen
 * CurrentLanguage through the Translator and then runs the close callback. Closing only runs the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Prism.Commands;

using Common.Localizer;
using Common.MVVM;

namespace Common.UI.Controls.Culture.ViewModels
{
    public class SelectLanguageWindowViewModel : ObservableItem
    {
        /// <summary>
        /// Supplied by the owning view to close it. It may be null, in which case both commands
        /// skip the call.
        /// </summary>
        private readonly Action _closeAction;
        private IEnumerable<CultureInfo> _languages;
        private CultureInfo _currentLanguage;
        private DelegateCommand _saveLanguageCommand;
        private DelegateCommand _closeCommand;

        public IEnumerable<CultureInfo> Languages
        {
            get => _languages;
            set
            {
                _languages = value;
                RaisePropertyChanged(nameof(Languages));
            }
        }

        public CultureInfo CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                _currentLanguage = value;
                RaisePropertyChanged(nameof(CurrentLanguage));
            }
        }

        /// <summary>
        /// Created on first access and cached, so every binding gets the same command instance.
        /// </summary>
        public DelegateCommand SaveLanguageCommand =>
            _saveLanguageCommand ?? (_saveLanguageCommand = new DelegateCommand(SaveLanguageCommandExecute));

        public DelegateCommand CloseCommand =>
            _closeCommand ?? (_closeCommand = new DelegateCommand(CloseCommandExecute));

        public SelectLanguageWindowViewModel(Action closeAction)
        {
            _closeAction = closeAction;
            Languages = Translator.Instance.GetCultureInfos();
            CurrentLanguage = Translator.Instance.GetCurrentCulture();
        }

        private void SaveLanguageCommandExecute()
        {
            // Saves first, so the close callback runs only after SaveCulture returns; if
            // SaveCulture throws, the window stays open.
            Translator.Instance.SaveCulture(CurrentLanguage);
            _closeAction?.Invoke();
        }

        private void CloseCommandExecute()
        {
            _closeAction?.Invoke();
        }
    };
}
