/*
 * Locates the filter view whose model has the FilterType parsed from the name, and waits for that
 * filter to stop being wrapped. If the filter is already unwrapped, GetElementAsync returns false
 * without subscribing. Otherwise it returns true, and the handler runs the next action once
 * IsFilterWrapped turns false, after which Dispose detaches it. Skip takes the same exit without
 * waiting.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using Common.Infrastructure.Enums;
using Common.MVVM.Helper;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.EducationCenter.Interfaces;
using Sydalin4.Filters.Views;
using Sydalin4.Filters.ViewModels;
using Sydalin4.RightPanel.ViewModels.TabButtons;

namespace Sydalin4.EducationCenter.ControlModels
{
    public class OpenFilterStep : ITutorialStepDataModel
    {
        private Action              _nextAction;
        private FilterType          _filtertype;
        private FilterViewModel     _filterViewModel;
        public string               StepName { get; }

        public string               Text { get; }

        public int                  Delay { get; }

        public OpenFilterStep(
            Action                  nextAction, 
            string                  name, 
            string                  stepName, 
            string                  text = "",
            int                     delay = 0)
        {
            _nextAction             = nextAction;
            // Parsing is case-sensitive. If the name matches no FilterType member, _filtertype
            // keeps its default value and the search looks for that type instead.
            if (Enum.TryParse(typeof(FilterType), name, out var result))
            {
                _filtertype         = (FilterType)result;
            }
            
            Text                    = text;
            StepName                = stepName;
            Delay                   = delay;
        }

        public async Task<(Control, bool)> GetElementAsync()
        {
            var control             =
                await UIHelper.FindChildAsync<FilterView, FilterViewModel>((x, y) =>
                {
                    return x.GetModel().FilterType == _filtertype;
                }).ConfigureAwait(true);

            _filterViewModel        = control.DataContext as FilterViewModel;

            // An unwrapped filter needs nothing from the user, so no handler is attached and
            // Dispose has nothing to remove.
            if (_filterViewModel.IsFilterWrapped)
            {
                _filterViewModel.PropertyChanged += OnPropertyChanhed;

                return (control, true);
            }

            return (control, false);
        }

        public void Skip()
        {
            _nextAction.Invoke();
            Dispose();
        }

        public void Dispose()
        {
            if (_filterViewModel != null)
            {
                _filterViewModel.PropertyChanged -= OnPropertyChanhed;
            }

            // Clearing the fields releases the view model and the callback once the step is
            // finished.
            _filterViewModel    = null;
            _nextAction         = null;
        }

        private void OnPropertyChanhed(object sender, PropertyChangedEventArgs e)
        {
            // Both conditions matter: other property changes, and IsFilterWrapped becoming true,
            // leave the step waiting.
            if (e.PropertyName == "IsFilterWrapped" && !_filterViewModel.IsFilterWrapped)
            {
                _nextAction.Invoke();
                Dispose();
            }
        }
    }
}
