using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.MVVM;
using Common.MVVM.Helper;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.EducationCenter.Interfaces;

namespace Sydalin4.EducationCenter.ControlModels
{
    /// <summary>
    /// Class for open some filter from filter menu
    /// </summary>
    public class CheckboxStep : ITutorialStepDataModel, IDisposable
    {
        private Action _nextAction;
        private CheckBox _effectCheckBox;
        private readonly string _name;

        /// <inheritdoc cref="ITutorialStepDataModel"/>
        public string StepName { get; }

        /// <inheritdoc cref="ITutorialStepDataModel"/>
        public string Text { get; }

        /// <inheritdoc/>
        public int Delay { get; }

        /// <summary>
        /// Create Checkbox Step 
        /// </summary>
        /// <param name="nextAction">Action for next step</param>
        /// <param name="name">checkbox name</param>
        /// <param name="stepName">Step name in Education Center</param>
        /// <param name="text">Step text in Education Center</param>
        /// <param name="delay">Delay in ms</param>
        public CheckboxStep(Action nextAction, string name, string stepName, string text = "", int delay = 0)
        {
            _nextAction = nextAction;
            _name = name;
            StepName = stepName;
            Text = text;
            Delay = delay;
        }

        /// <inheritdoc cref="ITutorialStepDataModel.GetElementAsync"/>
        public async Task<(Control, bool)> GetElementAsync()
        {
            // Matched by the view model Caption rather than the control name, unlike the button
            // step.
            var control = await UIHelper.FindChildAsync<CheckBox, CheckboxViewModel>((x, y) => x.Caption == _name).ConfigureAwait(true);

            _effectCheckBox = control;
            // Only Checked is handled: unchecking does not advance, and a box that is already
            // checked stays highlighted until it is checked again.
            _effectCheckBox.Checked += OnChecked;

            return (_effectCheckBox, true);
        }

        /// <inheritdoc cref="ITutorialStepDataModel.Skip"/>
        public void Skip()
        {
            _nextAction();
            Dispose();
        }

        /// <summary>
        /// Release resource
        /// </summary>
        public void Dispose()
        {
            if (_effectCheckBox != null)
            {
                _effectCheckBox.Checked -= OnChecked;
            }

            _effectCheckBox = null;
            _nextAction = null;
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Must run before Dispose, which clears _nextAction.
            _nextAction();
            Dispose();
        }
    }
}
