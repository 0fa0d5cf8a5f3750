/*
 * Shows an overlay while the UI is blocked and keeps the main window's state across the block. The
 * state is remembered when the block begins and put back on unblock if the window is then
 * minimized.
 */
using Common.MVVM;
using Common.ProgressIndicator.Models;
using Prism.Events;
using System.Windows;

namespace Common.ProgressIndicator.ViewModels
{
    class UIBlockerViewModel : ObservableItem
    {
        #region Properties

        private bool _isVisible;
        
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        #endregion

        #region Constructors

        public UIBlockerViewModel()
        {
            Init();
        }

        #endregion

        #region Fields

        private UIBlockerModel _model;
        /// <summary>
        /// The main window state seen at the last block. It starts as Normal, the enum default, and
        /// is not updated if the window is already minimized when the block begins.
        /// </summary>
        private WindowState mainWindowState;

        #endregion
        
        #region Event Handling Methods

        private void Init()
        {
            _model = new UIBlockerModel();
            _model.UIEnabledChanged += OnUIEnabledChanged;
        }

        private void OnUIEnabledChanged(bool uiEnabled)
        {
            IsVisible = !uiEnabled;
            HandleWindowState(uiEnabled);
        }

        #endregion

        private void HandleWindowState(bool uiEnabled)
        {
            // Expects Application.Current.MainWindow to be set. This runs on the UI thread because
            // the model subscribes with ThreadOption.UIThread.
            var currWindowState = Application.Current.MainWindow.WindowState;
            if (uiEnabled)
            {
                if (currWindowState == WindowState.Minimized)
                {
                    Application.Current.MainWindow.WindowState = mainWindowState;
                }
            }
            else
            {
                if (currWindowState != WindowState.Minimized)
                {
                    mainWindowState = currWindowState;
                }
            }
        }
    }
}
