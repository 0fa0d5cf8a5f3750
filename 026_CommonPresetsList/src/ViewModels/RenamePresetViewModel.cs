/*
 * Backs the rename dialog. It holds the edited Name and enables Rename only for a non-blank name.
 * On execute, it asks the presets service whether a user preset with that name already exists. A
 * clash sets IsRaiseValidationError and keeps the dialog open, while a free name closes the window
 * with DialogResult true. Close ends it with false, and PresetsListViewModel.RenamePreset reads
 * that result and Name afterwards.
 */
using System.Windows;

using Prism.Commands;
using Unity;

using Common.Core.DataModels;
using Common.Core.Interfaces;

using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;

using Common.Localizer.Helpers;

using Common.MVVM;

namespace Common.PresetsList.ViewModels {
    public class RenamePresetViewModel : ObservableItem {

        private readonly IPresetsService _presetsService;

        private string _name;
        private bool _isRaiseValidationError;

        private DelegateCommand<Window> _renameCommand;
        private DelegateCommand<Window> _closeCommand;

        [InjectionConstructor] public RenamePresetViewModel(IPresetsService presetsService) {
            _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
        }

        public string ErrorMessage {
            get { return TranslatorExtension.Translate("This name is already taken"); }
        }

        public string RenamePreset {
            get { return ApplicationHelper.IsAurora ? TranslatorExtension.Translate("Rename Aurora HDR Look"):TranslatorExtension.Translate("Rename Sydalin Look"); }
        }

        public string NewPresetName {
            get { return ApplicationHelper.IsAurora ? TranslatorExtension.Translate("New Aurora HDR Look Name:") : TranslatorExtension.Translate("New Sydalin Look Name:"); }
        }


        /// <summary>
        /// Every change re-queries RenameCommand, so the button follows the blank-name rule as the
        /// user types.
        /// </summary>
        public string Name {
            get { return _name; }
            set {
                if (_name != value) {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                    RenameCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsRaiseValidationError {
            get { return _isRaiseValidationError; }
            set {
                if (_isRaiseValidationError != value) {
                    _isRaiseValidationError = value;
                    RaisePropertyChanged(nameof(IsRaiseValidationError));
                }
            }
        }

        public DelegateCommand<Window> RenameCommand {
            get { return _renameCommand ?? (_renameCommand = new DelegateCommand<Window>(RenameCommandExecute, RenameCommandCanExecute)); }
        }

        public DelegateCommand<Window> CloseCommand {
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(CloseCommandExecute)); }
        }

        private void CloseCommandExecute(Window parentView) {
            CloseView(parentView, false);
        }

        private void RenameCommandExecute(Window parentView) {
            // Clears any earlier error first, so a corrected name doesn't keep showing the old
            // message. The check runs on the raw Name, before the caller removes illegal
            // characters.
            IsRaiseValidationError = false;

            if (IsPresetExist(Name)) {
                IsRaiseValidationError = true;
                return;
            }

            CloseView(parentView, true);
        }

        private bool RenameCommandCanExecute(Window parentView) {
            // Empty or whitespace-only names disable the command.
            return !string.IsNullOrWhiteSpace(Name);
        }


        /// <summary>
        /// A null window is ignored. Otherwise DialogResult carries the outcome back to the code
        /// that showed the dialog, and then the window closes.
        /// </summary>
        private void CloseView(Window view, bool isSucces = false) {
            if (view == null) {
                return;
            }

            view.DialogResult = isSucces;
            view.Close();
        }

        private bool IsPresetExist(string name) {
            return _presetsService.IsUserPresetExist(name);
        }

    }
}
