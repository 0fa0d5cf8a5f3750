/*
 * Binds the hot and cold clipping flags to the model and to a shared show/hide clipping command.
 * Each change to a flag stores the value, passes it to the document through the model, and
 * publishes the combined visibility, which is true if either flag is on. The command sets both
 * flags to the same value: off if either is on, otherwise on. The model's HideClipping event turns
 * both flags off when a new document is created.
 */
using Common.MVVM;
using Common.ShowHotAndColdPixelsPanel.Models;
using Common.Infrastructure.Mediators;

namespace Common.ShowHotAndColdPixelsPanel.ViewModels
{
    public class ShowHotAndColdPixelsViewModel : ObservableItem
    {
        #region Fields

        private readonly ShowHotAndColdPixelsModel _model;
        private bool _showHotPixels;
        private bool _showColdPixels;

        #endregion Fields

        #region Public properties 

        public bool ShowColdPixels
        {
            get => _showColdPixels;
            set
            {
                // This guard skips forwarding, publishing and change notification when the value
                // is unchanged.
                if (_showColdPixels != value)
                {
                    SetShowColdPixels(value);
                    RaisePropertyChanged(nameof(ShowColdPixels));
                }
            }
        }

        public bool ShowHotPixels
        {
            get => _showHotPixels; 
            set
            {
                if (_showHotPixels != value)
                {
                    SetShowHotPixels(value);
                    RaisePropertyChanged(nameof(ShowHotPixels));
                }
            }
        }

        public bool IsClippingVisible => ShowHotPixels || ShowColdPixels;

        #endregion Public properties

        #region Constructor

        public ShowHotAndColdPixelsViewModel()
        {
            _model = new ShowHotAndColdPixelsModel();
            Init();
        }

        #endregion Constructor

        #region Init

        private void Init()
        {
            _model.HideClipping += OnHideClipping;
            var commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // The handlers are set by assignment at construction, which replaces any handlers set
            // on this shared command before.
            commandMediator.ToolsCommands.ShowHideClipping.ActionExecute = ShowHideClippingExecute;
            commandMediator.ToolsCommands.ShowHideClipping.FunctionCanExecute = ShowHideClippingCanExecute;
        }

        #endregion Init

        #region Methods

        private void OnHideClipping()
        {
            SwitchClippings(false);
        }

        private void ShowHideClippingExecute()
        {
            // Example: hot on and cold off gives IsClippingVisible true, so both flags are
            // switched off.
            var clippingVisible = !IsClippingVisible;
            SwitchClippings(clippingVisible);
        }

        private bool ShowHideClippingCanExecute()
        {
            return _model.ShowHideClippingCanExecute();
        }

        private void SwitchClippings(bool showClippings)
        {
            // Going through the properties means each changed flag publishes separately. Turning
            // both off from both on publishes true after cold is cleared, because hot is still on,
            // and then false after hot is cleared.
            ShowColdPixels = showClippings;
            ShowHotPixels = showClippings;
        }

        private void SetShowColdPixels(bool showCold)
        {
            // The field is set before publishing so that IsClippingVisible already reflects the
            // new value.
            _showColdPixels = showCold;
            _model.SetShowColdPixels(showCold);
            PublishClippingVisibilityChanged();
        }

        private void SetShowHotPixels(bool showHot)
        {
            _showHotPixels = showHot;
            _model.SetShowHotPixels(showHot);
            PublishClippingVisibilityChanged();
        }

        private void PublishClippingVisibilityChanged()
        {
            _model.PublishClippingVisibilityChanged(IsClippingVisible);
        }

        #endregion Methods
    }
}
