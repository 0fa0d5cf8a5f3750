/*
 * Locates the filter-group tab radio button whose view model Type equals the given group, and
 * waits for it to be checked. An already checked tab yields false with no subscription. Otherwise
 * the Checked handler runs the next action once and Dispose unhooks it, as Skip also does.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Enums;
using Common.MVVM.Helper;
using Sydalin4.EducationCenter.Interfaces;
using Sydalin4.RightPanel.ViewModels.TabButtons;

namespace Sydalin4.EducationCenter.ControlModels
{
    public class SelectTabStep : ITutorialStepDataModel
    {
        private Action _nextAction;
        private RadioButton _radioButton;
        private readonly FilterGroupType _groupType;
        public string Text { get; }
        public string StepName { get; }
        public int Delay { get; }

        public SelectTabStep(Action nextAction, FilterGroupType groupType, string stepName,
            string text = "", int delay = 0)
        {
            _nextAction = nextAction;
            _groupType = groupType;
            Text = text;
            StepName = stepName;
            Delay = delay;
        }

        public async Task<(Control,bool)> GetElementAsync()
        {
            // The cast requires the found child to be a RadioButton, because Checked and IsChecked
            // are used below.
            var radioButton = (RadioButton) await UIHelper
                    .FindChildAsync<RadioButton, FiltersTabButtonViewModel>((x, y) =>
                        x.Type == _groupType).ConfigureAwait(true);

            _radioButton = radioButton;
            // IsChecked is a nullable bool. Null, the indeterminate state, is treated like false,
            // so the step subscribes and returns true.
            if (_radioButton.IsChecked != null)
            {
                if (_radioButton.IsChecked.Value)
                {
                    return (radioButton, false);
                }
            }

            _radioButton.Checked += RadioButtonOnChecked;
            return (radioButton, true);
        }

        public void Skip()
        {
            _nextAction.Invoke();
            Dispose();
        }

        public void Dispose()
        {
            if (_radioButton != null)
            {
                _radioButton.Checked -= RadioButtonOnChecked;
            }

            _radioButton = null;
            _nextAction = null;
        }

        /// <summary>
        /// Checked fires when the button becomes checked, so unchecking never completes the step.
        /// </summary>
        private void RadioButtonOnChecked(object sender, RoutedEventArgs e)
        {
            _nextAction.Invoke();
            Dispose();
        }
    }
}
