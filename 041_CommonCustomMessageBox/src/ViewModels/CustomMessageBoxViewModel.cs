/*
 * Holds the bindable state and commands of one message box: caption, text, maximum width, which of
 * the OK, Yes, No and Cancel buttons are shown, and their labels. The constructor hides every
 * button and loads translated default labels. Show then copies in a MessageBoxInfo, turns on the
 * buttons for its MessageBoxButton value and replaces only the labels it supplies. Each button
 * command, and the window close command, raises CloseRequest with the matching MessageBoxResult;
 * OK and Cancel first run the optional callbacks that Show stored.
 */
using System;
using System.Windows;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Infrastructure.DataModels.Dialogs;
using Prism.Commands;

namespace Common.CustomMessageBox.ViewModels
{
    public class CustomMessageBoxViewModel : ObservableItem
    {
        #region Fields

        private bool _isOkButtonVisible;
        private bool _isYesButtonVisible;
        private bool _isNoButtonVisible;
        private bool _isCancelButtonVisible;
        private string _caption;
        private string _content;
        private string _okButtonText;
        private string _yesButtonText;
        private string _noButtonText;
        private string _cancelButtonText;
        /// <summary>
        /// Starts at int.MaxValue, so the width is unlimited until Show copies MaxWidth from the
        /// info.
        /// </summary>
        private int _maxWidth = int.MaxValue;
        private DelegateCommand _okButtonCommand;
        private DelegateCommand _yesButtonCommand;
        private DelegateCommand _noButtonCommand;
        private DelegateCommand _cancelButtonCommand;
        private DelegateCommand _closeWindowCommand;

        /// <summary>
        /// Optional callbacks from the MessageBoxInfo. Only the OK and Cancel commands run them,
        /// and they run before the close request.
        /// </summary>
        private Action _okCommand;
        private Action _cancelCommand;

        #endregion

        #region Constructors


        /// <summary>
        /// Resetting here gives every new instance all buttons hidden and translated labels. Show
        /// relies on this because it never hides a button.
        /// </summary>
        public CustomMessageBoxViewModel()
        {
            ResetDialog();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with the result of the chosen button; the view handles it by closing the window.
        /// </summary>
        public event EventHandler<MessageBoxResult> CloseRequest;

        #endregion

        #region Properties

        public bool IsOkButtonVisible
        {
            get => _isOkButtonVisible;
            set
            {
                _isOkButtonVisible = value;
                RaisePropertyChanged(nameof(IsOkButtonVisible));
            }
        }

        public bool IsYesButtonVisible
        {
            get => _isYesButtonVisible;
            set
            {
                _isYesButtonVisible = value;
                RaisePropertyChanged(nameof(IsYesButtonVisible));
            }
        }

        public bool IsNoButtonVisible
        {
            get => _isNoButtonVisible;
            set
            {
                _isNoButtonVisible = value;
                RaisePropertyChanged(nameof(IsNoButtonVisible));
            }
        }

        public bool IsCancelButtonVisible
        {
            get => _isCancelButtonVisible;
            set
            {
                _isCancelButtonVisible = value;
                RaisePropertyChanged(nameof(IsCancelButtonVisible));
            }
        }

        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public string Content
        {
            get => _content;
            set
            {
                _content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }

        public string OkButtonText
        {
            get => _okButtonText;
            set
            {
                _okButtonText = value;
                RaisePropertyChanged(nameof(OkButtonText));
            }
        }

        public string YesButtonText
        {
            get => _yesButtonText;
            set
            {
                _yesButtonText = value;
                RaisePropertyChanged(nameof(YesButtonText));
            }
        }

        public string NoButtonText
        {
            get => _noButtonText;
            set
            {
                _noButtonText = value;
                RaisePropertyChanged(nameof(NoButtonText));
            }
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            set
            {
                _cancelButtonText = value;
                RaisePropertyChanged(nameof(CancelButtonText));
            }
        }

        public int MaxWidth
        {
            get => _maxWidth;
            set
            {
                _maxWidth = value;
                RaisePropertyChanged(nameof(MaxWidth));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first read and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public DelegateCommand OkButtonCommand => _okButtonCommand ?? (_okButtonCommand = new DelegateCommand(OkButtonCommandExecute));
        public DelegateCommand YesButtonCommand => _yesButtonCommand ?? (_yesButtonCommand = new DelegateCommand(YesButtonCommandExecute));
        public DelegateCommand NoButtonCommand => _noButtonCommand ?? (_noButtonCommand = new DelegateCommand(NoButtonCommandExecute));
        public DelegateCommand CancelButtonCommand => _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand(CancelButtonCommandExecute));
        public DelegateCommand CloseWindowCommand => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand(CloseWindowCommandExecute));

        #endregion

        #region Methods

        /// <summary>
        /// Visibility is only ever switched on here, so calling Show twice on one instance would
        /// keep the first call's buttons visible. CustomMessageBox creates a new view, and with it
        /// a new view model, for each message.
        /// </summary>
        public void Show(MessageBoxInfo info)
        {
            MaxWidth = info.MaxWidth;
            Caption = info.Caption;
            Content = info.Text;
            _okCommand = info.OkCommand;
            _cancelCommand = info.CancelCommand;

            SetButtonVisibility(info.Buttons);
            SetButtonText(info.OkButtonText, info.YesButtonText, info.NoButtonText, info.CancelButtonText);
        }

        /// <summary>
        /// A value outside these four cases, such as an undefined integer cast to the enum, leaves
        /// every button hidden.
        /// </summary>
        private void SetButtonVisibility(MessageBoxButton messageButtons)
        {
            switch (messageButtons)
            {
                case MessageBoxButton.OK:
                    IsOkButtonVisible = true;
                    break;
                case MessageBoxButton.OKCancel:
                    IsOkButtonVisible = true;
                    IsCancelButtonVisible = true;
                    break;
                case MessageBoxButton.YesNo:
                    IsYesButtonVisible = true;
                    IsNoButtonVisible = true;
                    break;
                case MessageBoxButton.YesNoCancel:
                    IsYesButtonVisible = true;
                    IsNoButtonVisible = true;
                    IsCancelButtonVisible = true;
                    break;
            }
        }

        /// <summary>
        /// A null or empty argument keeps the current label, which after construction is the
        /// translated default. For example, passing "Delete" for OK and null for Yes gives the
        /// labels "Delete" and the translated "Yes".
        /// </summary>
        private void SetButtonText(string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null)
        {
            OkButtonText = string.IsNullOrEmpty(okButtonText) ? OkButtonText : okButtonText;
            YesButtonText = string.IsNullOrEmpty(yesButtonText) ? YesButtonText : yesButtonText;
            NoButtonText = string.IsNullOrEmpty(noButtonText) ? NoButtonText : noButtonText;
            CancelButtonText = string.IsNullOrEmpty(cancelButtonText) ? CancelButtonText : cancelButtonText;
        }

        /// <summary>
        /// Only the constructor calls this, so an instance that is shown again keeps any custom
        /// labels from the earlier Show.
        /// </summary>
        private void ResetDialog()
        {
            IsCancelButtonVisible = false;
            IsNoButtonVisible = false;
            IsYesButtonVisible = false;
            IsOkButtonVisible = false;
            OkButtonText = TranslatorExtension.Translate("OK");
            YesButtonText = TranslatorExtension.Translate("Yes");
            NoButtonText = TranslatorExtension.Translate("No");
            CancelButtonText = TranslatorExtension.Translate("Cancel");
        }

        #endregion

        #region Command Handlers

        /// <summary>
        /// The callback runs before the close request, so it finishes while the window is still
        /// open. If the callback throws, no close request is raised.
        /// </summary>
        private void OkButtonCommandExecute()
        {
            _okCommand?.Invoke();
            RaiseCloseRequest(MessageBoxResult.OK);
        }

        /// <summary>
        /// Yes and No have no callbacks; they only set the result.
        /// </summary>
        private void YesButtonCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.Yes);
        }

        private void NoButtonCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.No);
        }

        private void CancelButtonCommandExecute()
        {
            _cancelCommand?.Invoke();
            RaiseCloseRequest(MessageBoxResult.Cancel);
        }

        /// <summary>
        /// Closing the window reports Cancel, the same as the Cancel button, but does not run the
        /// cancel callback.
        /// </summary>
        private void CloseWindowCommandExecute()
        {
            RaiseCloseRequest(MessageBoxResult.Cancel);
        }

        /// <summary>
        /// With no subscriber, the request is dropped and the window does not close.
        /// </summary>
        private void RaiseCloseRequest(MessageBoxResult dialogResult)
        {
            CloseRequest?.Invoke(this, dialogResult);
        }

        #endregion

    }
}
