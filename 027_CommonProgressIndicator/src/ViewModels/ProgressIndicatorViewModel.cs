/*
 * Binds the progress display to a ProgressIndicatorModel it creates itself. A new ProgressInfo
 * copies the mode flags, then sets up the canceling state, a percent display or an item-count
 * display. Later percent and count updates from the model refresh only the numbers. The cancel
 * command switches to the canceling state before asking the model to cancel.
 */
using Common.Infrastructure.DataModels;
using Common.Localizer;
using Common.MVVM;
using Common.ProgressIndicator.Models;
using Prism.Commands;
using System;

namespace Common.ProgressIndicator.ViewModels
{
    class ProgressIndicatorViewModel : ObservableItem
    {
        #region Properties

        private bool _isVisible;
        private bool _isIndeterminate;
        private string _message;
        private string _progress;
        private int _progressCurrent;
        private int _progressTotal;
        private bool _isProgressPercent;
        private bool _isCancelPossible;

        /// <summary>
        /// The boolean properties notify on every set, while the string and int properties notify
        /// only when the value changes.
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                _isIndeterminate = value;
                RaisePropertyChanged(nameof(IsIndeterminate));
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        public string Progress
        {
            get => _progress;
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged(nameof(Progress));
                }
            }
        }

        public int ProgressCurrent
        {
            get => _progressCurrent;
            set
            {
                if (_progressCurrent != value)
                {
                    _progressCurrent = value;
                    RaisePropertyChanged(nameof(ProgressCurrent));
                }
            }
        }

        public int ProgressTotal
        {
            get => _progressTotal;
            set
            {
                if (_progressTotal != value)
                {
                    _progressTotal = value;
                    RaisePropertyChanged(nameof(ProgressTotal));
                }
            }
        }

        public bool IsProgressPercent
        {
            get => _isProgressPercent;
            set
            {
                _isProgressPercent = value;
                RaisePropertyChanged(nameof(IsProgressPercent));
            }
        }

        public bool IsCancelPossible
        {
            get => _isCancelPossible;
            set
            {
                _isCancelPossible = value;
                RaisePropertyChanged(nameof(IsCancelPossible));
            }
        }

        #endregion

        #region Fields

        private ProgressIndicatorModel _model;

        #endregion

        #region Constructors

        public ProgressIndicatorViewModel()
        {
            Init();
        }

        #endregion

        #region Commands

        private DelegateCommand _cancelOperationCommand;

        /// <summary>
        /// Created on first access and reused afterwards; it defines no CanExecute condition.
        /// </summary>
        public DelegateCommand CancelOperationCommand =>
            _cancelOperationCommand ?? (_cancelOperationCommand = new DelegateCommand(CancelOperationCommandExecute));

        #endregion

        #region Event handling Methods

        private void Init()
        {
            _model = new ProgressIndicatorModel();
            _model.IsVisibleChanged += OnIsVisibleChanged;
            _model.ProgressChanged += OnProgressChanged;
            _model.CurrentProgressPercentChanged += OnProgressPercentChanged;
            _model.TotalProgressChanged += OnTotalProgressChahnged;
        }

        /// <summary>
        /// The processed count is passed straight through; the total stays as set by the last new
        /// ProgressInfo.
        /// </summary>
        private void OnTotalProgressChahnged(int processedItems)
        {
            UpdateTotalUI(processedItems);
        }

        private void CancelOperationCommandExecute()
        {
            // The canceling state is set before publishing, so the display has already changed
            // when the cancel handlers run on this thread.
            SetCancelingUIState();
            _model.RequestCancelOperation();
        }

        private void OnProgressChanged(ProgressInfo progressInfo)
        {
            IsIndeterminate = progressInfo.IsIndeterminate;
            IsCancelPossible = progressInfo.IsCancelPossible;
            IsProgressPercent = progressInfo.IsProgressPercent;

            // A ProgressInfo already canceled by the user overrides the flags just copied: cancel
            // turns off, the bar goes indeterminate, and the message and numbers are left as they
            // were.
            if (progressInfo.GetIsCanceledByUser())
            {
                SetCancelingUIState();
                return;
            }

            if (IsProgressPercent)
            {
                SetProgressPercentUIState(progressInfo);
            }
            else
            {
                SetProgressTotalUIState(progressInfo);
            }
        }

        private void OnProgressPercentChanged(double percent)
        {
            UpdatePercentUI(percent);
        }

        private void UpdatePercentUI(double percent)
        {
            // Math.Round rounds halves to even here, so 2.5 gives 2 and 3.5 gives 4; 99.6 gives
            // 100 and shows "100%". Only the top is clamped: 150 becomes 100, while -3 stays -3.
            // NaN or a value outside int range makes Convert.ToInt32 throw.
            var newPercent = Math.Round(percent, 0);
            ProgressCurrent = Math.Min(100, Convert.ToInt32(newPercent));
            // Percent mode reuses the count properties as a 0 to 100 scale.
            ProgressTotal = 100;
            Progress = $"{ProgressCurrent}%";
        }

        private void SetCancelingUIState()
        {
            IsCancelPossible = false;
            IsIndeterminate = true;
            Message = Translator.Instance.Translate("Canceling");
        }

        private void SetProgressTotalUIState(ProgressInfo progressInfo)
        {
            ProgressTotal = progressInfo.TotalItems;
            Message = progressInfo.Message;
            // A new count run always starts at 0 processed. ProgressTotal is set first, so the
            // text uses the new total.
            UpdateTotalUI(0);
        }

        private void UpdateTotalUI(int processedItems)
        {
            ProgressCurrent = processedItems;
            // The format string is translated before it is filled in. In untranslated form, a
            // total of 20 with 5 processed gives "5 of 20"; a total of 0 or less shows no text.
            Progress = ProgressTotal > 0 ? string.Format(Translator.Instance.Translate("{0} of {1}"), ProgressCurrent, ProgressTotal) : string.Empty;
        }

        private void SetProgressPercentUIState(ProgressInfo progressInfo)
        {
            UpdatePercentUI(progressInfo.ProgressPercent);
            Message = progressInfo.Message;
        }

        private void OnIsVisibleChanged(bool isVisible)
        {
            IsVisible = isVisible;
        }

        #endregion
    }
}
