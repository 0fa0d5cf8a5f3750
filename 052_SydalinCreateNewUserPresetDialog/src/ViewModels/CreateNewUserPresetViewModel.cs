/*
 * Runs the dialog that names a new user preset and, optionally, keeps DCP data in it. ShowWindow
 * stores the document and presets service, and Reinit resets the dialog state, builds a fresh
 * window bound to this instance and shows it. UpdateNamePresetCommand makes the create command
 * recheck whether the name is blank. Saving asks the service whether the name is taken: if it is,
 * the error flag is set, and if not, the shared CreatePreset command runs with the name and flag
 * and the window closes. ShowWindow must run before any command, because the commands use the
 * fields it sets.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Sydalin.CreateNewUserPresetDialog.Views;
using Prism.Commands;

namespace Sydalin.CreateNewUserPresetDialog.ViewModels
{
    /// <summary>
    /// View model for Create new Sydalin Look dialog
    /// </summary>
    public class CreateNewUserPresetViewModel : ObservableItem
    {
        #region Private fields

        /// <summary>
        /// Set by ShowWindow and read again in Reinit to decide whether the DCP option is shown.
        /// </summary>
        private IImageDocument _document;
        private IPresetsService _presetsService;

        /// <summary>
        /// Replaced by a new window on every Reinit; the close command closes the most recently
        /// created one.
        /// </summary>
        private CreateNewUserPresetWindow _newPresetWindow;

        private string _namePreset;
        private bool _isSaveDcpToPresetVisible;
        private bool _isSaveDcpToPreset;
        /// <summary>
        /// Cleared at the start of each save attempt and set only when the name is taken, so the
        /// error message reflects the latest attempt.
        /// </summary>
        private bool _isRaiseValidationError;

        #endregion

        #region Lifecycle

        public CreateNewUserPresetViewModel()
        {
        }

        #endregion

        #region Private properties

        private static string DefaultNamePreset => string.Empty;

        #endregion

        #region Commands

        private DelegateCommand _createNewPresetCommand;
        public DelegateCommand CreateNewPresetCommand
        {
            get
            {
                // Created on first read; CanSaveNewUserPreset decides whether the command is
                // enabled.
                return _createNewPresetCommand ??
                    (_createNewPresetCommand = new DelegateCommand(SaveNewUserPreset, CanSaveNewUserPreset));
            }
        }

        private DelegateCommand _updateNamePreset;
        public DelegateCommand UpdateNamePresetCommand
        {
            get
            {
                return _updateNamePreset ??
                    (_updateNamePreset = new DelegateCommand(UpdateNamePreset));
            }
        }

        private DelegateCommand _closeCreateNewPresetWindowCommand;
        public DelegateCommand CloseCreateNewPresetWindowCommand
        {
            get
            {
                return _closeCreateNewPresetWindowCommand ??
                    (_closeCreateNewPresetWindowCommand = new DelegateCommand(HideCreateNewPresetWindow));
            }
        }

        #endregion

        #region Commands methods

        /// <summary>
        /// Create new Sydalin Look
        /// </summary>
        private void SaveNewUserPreset()
        {
            // Cleared first so an error from an earlier duplicate name disappears when a new name
            // is tried.
            IsRaiseValidationError = false;

            if (IsPresetExist(NamePreset))
            {
                IsRaiseValidationError = true;

                return;
            }

            // Passes the name and DCP flag as one tuple to the shared mediator command, which
            // creates the preset, so the service is only used here for the duplicate check.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PresetsCommands.CreatePreset.Execute((NamePreset, IsSaveDcpToPreset));

            // Reached only after a successful create; on a duplicate name the window stays open
            // for another try.
            HideCreateNewPresetWindow();
        }

        /// <summary>
        /// Close Sydalin Look window
        /// </summary>
        private void HideCreateNewPresetWindow()
        {
            _newPresetWindow.Close();
            // Clears the name after closing, so a cancelled or finished dialog leaves no stale
            // text behind.
            NamePreset = DefaultNamePreset;
        }

        private void UpdateNamePreset()
        {
            // NamePreset's setter raises only a property change, so the create command must be
            // told explicitly to re-run CanSaveNewUserPreset.
            _createNewPresetCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Name for new User preset
        /// </summary>
        public string NamePreset
        {
            get
            {
                return _namePreset;
            }
            set
            {
                // Equality guard keeps repeated assignments of the same text from raising
                // notifications.
                if (_namePreset != value)
                {
                    _namePreset = value;
                    this.RaisePropertyChanged(nameof(NamePreset));
                }
            }
        }

        /// <summary>
        /// Flag draw visibility SaveDcpToPreset parameter
        /// </summary>
        public bool IsSaveDcpToPresetVisible
        {
            get
            {
                return _isSaveDcpToPresetVisible;
            }
            set
            {
                if (_isSaveDcpToPresetVisible != value)
                {
                    _isSaveDcpToPresetVisible = value;
                    // Uses a string literal instead of nameof, so renaming the property requires
                    // updating this text too.
                    this.RaisePropertyChanged("IsSaveDcpToPresetVisible");
                }
            }
        }

        /// <summary>
        /// Flag save/discard dcp during Sydalin Look create
        /// </summary>
        public bool IsSaveDcpToPreset
        {
            get
            {
                return _isSaveDcpToPreset;
            }
            set
            {
                if (_isSaveDcpToPreset != value)
                {
                    _isSaveDcpToPreset = value;
                    this.RaisePropertyChanged(nameof(IsSaveDcpToPreset));
                }
            }
        }

        /// <summary>
        /// Flag drive visibility of validation error message
        /// </summary>
        public bool IsRaiseValidationError
        {
            get
            {
                return _isRaiseValidationError;
            }
            set
            {
                if (_isRaiseValidationError != value)
                {
                    _isRaiseValidationError = value;
                    this.RaisePropertyChanged(nameof(IsRaiseValidationError));
                }
            }
        }

        /// <summary>
        /// Window header caption
        /// </summary>
        public string WindowCaption => "Save New Sydalin Look".Translate();

        /// <summary>
        /// Name textBox caption
        /// </summary>
        public string NameCaption => "Sydalin Look Name:".Translate();

        /// <summary>
        /// Error message text
        /// </summary>
        public string ErrorMessage => "This name is already taken".Translate();

        #endregion

        #region Public methods

        /// <summary>
        /// Show create new Sydalin Look window
        /// </summary>
        /// <param name="document"></param>
        /// <param name="service"></param>
        public void ShowWindow(IImageDocument document, IPresetsService service)
        {
            // Both arguments are checked with OrThrowIfNull before being stored, because Reinit
            // uses them at once.
            _document = document.OrThrowIfNull(nameof(document));
            _presetsService = service.OrThrowIfNull(nameof(service));

            Reinit();
        }

        #endregion

        #region PrivateImpl

        /// <summary>
        /// Clean, init new Sydalin Look window
        /// </summary>
        private void Reinit()
        {
            // The DCP checkbox is shown only when the document's current filters contain DCP, but
            // the flag below is set to true regardless, so a hidden option still sends true to
            // CreatePreset.
            IsSaveDcpToPresetVisible = _presetsService.IsDcpPresentInCurrentFilters(_document);
            IsSaveDcpToPreset = true;

            // The captions are computed translations with no backing field, so notifications make
            // bindings read them again.
            this.RaisePropertyChanged(nameof(NameCaption));
            this.RaisePropertyChanged(nameof(WindowCaption));

            NamePreset = DefaultNamePreset;
            // A new window is built for every showing, with this view model as its binding source.
            _newPresetWindow = new CreateNewUserPresetWindow()
            {
                DataContext = this
            };

            _newPresetWindow.SetFocusToTextBox();

            _newPresetWindow.ShowCreateDialog();
        }

        /// <summary>
        /// Check exist preset with same name
        /// </summary>
        /// <param name="presetName">Preset name</param>
        /// <returns>True if exist</returns>
        private bool IsPresetExist(string presetName)
        {
            return _presetsService.IsUserPresetExist(presetName);
        }

        /// <summary>
        /// Check preset name is empty
        /// </summary>
        /// <returns>False if empty</returns>
        private bool CanSaveNewUserPreset()
        {
            // Blank or whitespace names disable the create command: "   " gives false, while "Look
            // 1" gives true.
            return !string.IsNullOrWhiteSpace(NamePreset);
        }

        #endregion
    }
}
