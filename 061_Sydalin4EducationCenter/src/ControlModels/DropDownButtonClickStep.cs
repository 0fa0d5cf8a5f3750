/*
 * Finds the TButton whose DropDownButtonViewModel reports the configured name, then waits on that
 * view model for a Title change. Either that change or Skip runs the next action once, and Dispose
 * then detaches the handler and drops the references. GetElementAsync must run first, since it is
 * what stores the view model and subscribes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.MVVM.Helper;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.EducationCenter.Interfaces;

namespace Sydalin4.EducationCenter.ControlModels
{
    public class DropDownButtonClickStep<TButton> : ITutorialStepDataModel where TButton : ButtonBase
    {
        private Action                                          _onNext;
        private Func<DropDownButtonViewModel, TButton, bool>    _predicate;
        private DropDownButtonViewModel                         _buttonViewModel;
        public string                                           Text { get; }

        public string                                           StepName { get; }

        public int                                              Delay { get; }

        public DropDownButtonClickStep(
            Action                                              nextAction, 
            string                                              name, 
            string                                              stepName,
            string                                              text  = "", 
            int                                                 delay = 0)
        {
            _onNext     = nextAction;
            Text        = text;
            StepName    = stepName;

            // The name is kept only by this closure. The predicate receives the view model first
            // and the button second, and only the view model's name is compared.
            _predicate  = (x, y) => x.GetName() == name;
            Delay       = delay;
        }

        public async Task<(Control, bool)> GetElementAsync()
        {
            // ConfigureAwait(true) keeps the rest of the method on the calling UI context, where
            // reading DataContext and subscribing to the view model belong.
            var c           = (TButton)await UIHelper.FindChildAsync<TButton, DropDownButtonViewModel>(_predicate)
                .ConfigureAwait(true);
            _buttonViewModel                = c.DataContext as DropDownButtonViewModel;
            _buttonViewModel.PropertyChanged += OnPropertyChanged;
            return (c, true);
        }

        public void Skip()
        {
            _onNext();
            Dispose();
        }
        
        
        public void Dispose()
        {
            if (_buttonViewModel != null)
            {
                _buttonViewModel.PropertyChanged -= OnPropertyChanged;
            }

            _buttonViewModel = null;
            _onNext= null;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any Title change counts as the user's pick; the new value is not checked.
            if (e.PropertyName == "Title")
            {
                _onNext();
                Dispose();
            }
        }

    }
}
