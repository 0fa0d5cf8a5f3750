/*
 * Holds the binding state for the blur popup host. A published popup control becomes PopupControl
 * and PopupInfo and switches IsPopupMode on. A selected action flips IsHidePopupTrigger, and the
 * open-changed command publishes the close event while IsPopupMode is off.
 */
using Common.BlurPopup.Models;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Common.Infrastructure.DataModels;
using Prism.Commands;
using System;
using System.Windows.Controls;

namespace Common.BlurPopup.ViewModels
{
    public class BlurPopupViewModel : ObservableItem
    {
        private BlurPopupModel _model;
        private UserControl _popupControl;
        private IPopupInfo _popupInfo;
        private bool _isPopupMode;
        private bool _isHidePopupTrigger;
        private DelegateCommand _popupOpenChangedCommand;

        /// <summary>
        /// Only changes to this value matter, not the value itself; see ClosePopup.
        /// </summary>
        public bool IsHidePopupTrigger
        {
            get => _isHidePopupTrigger;
            set
            {
                if (_isHidePopupTrigger != value)
                {
                    _isHidePopupTrigger = value;

                    RaisePropertyChanged(nameof(IsHidePopupTrigger));
                }
            }
        }

        public UserControl PopupControl
        {
            get => _popupControl;
            set
            {
                if (_popupControl != value)
                {
                    _popupControl = value;

                    RaisePropertyChanged(nameof(PopupControl));
                }
            }
        }

        public bool IsPopupMode
        {
            get => _isPopupMode;
            set
            {
                if (_isPopupMode != value)
                {
                    _isPopupMode = value;

                    RaisePropertyChanged(nameof(IsPopupMode));
                }
            }
        }

        public IPopupInfo PopupInfo
        {
            get => _popupInfo;
            set
            {
                if (_popupInfo != value)
                {
                    _popupInfo = value;

                    RaisePropertyChanged(nameof(PopupInfo));
                }
            }
        }

        /// <summary>
        /// The command is created on first access and reused afterwards, so bindings share one
        /// instance.
        /// </summary>
        public DelegateCommand PopupOpenChangedCommand
            => _popupOpenChangedCommand == null ? _popupOpenChangedCommand = new DelegateCommand(PopupOpenChangedCommandExecute) : _popupOpenChangedCommand;

        public BlurPopupViewModel()
        {
            Init();
        }

        private void Init()
        {
            _model = new BlurPopupModel();
            // If a callback is unset, the model's null-conditional invocations drop the event.
            _model.ShowPopup = new Action<UserControl>(ShowPopup);
            _model.ActionSelected = new Action(ActionSelected);
        }

        private void ActionSelected()
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            //자연스런 팝업제거 처리
            IsHidePopupTrigger = !IsHidePopupTrigger;
        }
        
        private void ShowPopup(UserControl _control)
        {
            if (_control == null)
                return;

            // This cast throws unless the control is an EffectPopupControl, and its PopupInfo is
            // read before IsPopupMode turns on.
            EffectPopupControl control = (EffectPopupControl)_control;

            PopupControl = _control;

            PopupInfo = control.PopupInfo;

            IsPopupMode = true;
        }

        private void PopupOpenChangedCommandExecute()
        {
            // The model publishes a null control only when the command runs while IsPopupMode is
            // false.
            if (!IsPopupMode)
                _model.ClosedPopupEvent();
        }
    }
}
