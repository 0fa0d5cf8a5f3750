using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.MVVM;
using Common.MVVM.Helper;
using Sydalin4.EducationCenter.Interfaces;

namespace Sydalin4.EducationCenter.ControlModels
{
    /// <summary>
    /// Step with button to click
    /// </summary>
    /// <typeparam name="TToggleButton">type of button</typeparam>
    /// <typeparam name="TDataContext">data type</typeparam>
    public class ButtonClickStep<TToggleButton, TDataContext> : ITutorialStepDataModel, IDisposable
        where TToggleButton : ToggleButton
        where TDataContext : ObservableItem
    {
        /// <summary>
        /// Cleared by Dispose, so a click or Skip after disposal would hit a null delegate; each
        /// step fires it at most once through the handlers below.
        /// </summary>
        private Action _onNext;
        private Func<TDataContext, TToggleButton, bool> _predicate;
        private TToggleButton _control;

        /// <inheritdoc cref="ITutorialStepDataModel"/>
        public string StepName { get; }

        /// <inheritdoc cref="ITutorialStepDataModel"/>
        public string Text { get; }

        /// <inheritdoc cref="ITutorialStepDataModel"/>
        public int Delay { get; }

        /// <summary>
        /// Create a new step for ui with button
        /// </summary>
        /// <param name="nextAction">action on click</param>
        /// <param name="name">button name</param>
        /// <param name="stepName">Step name in Education Center</param>
        /// <param name="text">Step text in Education Center</param>
        /// <param name="delay">Delay in ms</param>
        public ButtonClickStep(Action nextAction, string name, string stepName, string text = "", int delay = 0)
        {
            _onNext = nextAction;
            Text = text;
            StepName = stepName;
            // The button is matched by its Name only; the data context argument is ignored, so two
            // buttons with the same name under a matching view model are ambiguous.
            _predicate = ((x, y) => y.Name == name);
            Delay = delay;
        }

        /// <inheritdoc cref="ITutorialStepDataModel.GetElementAsync"/>
        public async Task<(Control, bool)> GetElementAsync()
        {
            _control = await UIHelper.FindChildAsync<TToggleButton, TDataContext>(_predicate).ConfigureAwait(true);

            // A button that is already checked needs no click, so it is reported as not visible
            // and no handler is attached; the caller then skips the step.
            if (_control.IsChecked.HasValue && _control.IsChecked.Value)
            {
                return (_control, false);
            }

            // Unsubscribed in Dispose, which runs right after the first click, so later clicks do
            // not advance the tutorial again.
            _control.Click += ControlOnClick;
            return (_control, true);
        }

        private void ControlOnClick(object sender, RoutedEventArgs e)
        {
            // Advance first, then release: Dispose nulls _onNext, so reversing the order would
            // lose the callback.
            _onNext();
            Dispose();
        }

        /// <inheritdoc cref="ITutorialStepDataModel.Skip"/>
        public void Skip()
        {
            _onNext();
            Dispose();
        }

        /// <summary>
        /// Release resource
        /// </summary>
        public void Dispose()
        {
            // Null when GetElementAsync never ran or the button was already checked, so no handler
            // exists to remove.
            if (_control != null)
            {
                _control.Click -= ControlOnClick;
            }

            _control = null;
            _onNext = null;
        }
    }
}
