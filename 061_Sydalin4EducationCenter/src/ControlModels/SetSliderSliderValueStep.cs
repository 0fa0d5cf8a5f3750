/*
 * Locates the EffectSlider whose view model reports the configured name and listens for
 * ValueApplied on its SliderViewModel. Each applied value is tested against the target with
 * IsCloseTo. A match runs the next action and Dispose unhooks the handler, while a miss keeps the
 * step waiting. If the DataContext is not a SliderViewModel, GetElementAsync returns false and
 * nothing is subscribed.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using Common.Filters.UserControls;
using Common.Infrastructure.Extensions;
using Common.MVVM.Helper;
using Sydalin.Filters.ViewModels.BaseEffects;
using Sydalin4.EducationCenter.Interfaces;

namespace Sydalin4.EducationCenter.ControlModels
{
    public class SetSliderSliderValueStep : ITutorialStepDataModel
    {
        private Action                  _nextAction;
        private SliderViewModel         _sliderViewModel;
        private readonly string         _name;
        private readonly int            _value;
        public string                   StepName { get; }
        public string                   Text { get; }
        public int                      Delay { get; }

        public SetSliderSliderValueStep(Action nextAction, string name, int value, string stepName, string text="", int delay = 0)
        {
            _nextAction                 = nextAction;
            _name                       = name;
            StepName                    = stepName;
            _value                      = value;
            Text                        = text;
            Delay                       = delay;
        }

        public async Task<(Control, bool)> GetElementAsync()
        {
            var sliderControl           = (EffectSlider) await UIHelper
                .FindChildAsync<EffectSlider, SliderViewModel>((x, y) =>
                    x.GetName() == _name)
                .ConfigureAwait(true);

            _sliderViewModel            = sliderControl.DataContext as SliderViewModel;
            // The as cast yields null for any other DataContext, and without a view model there is
            // no event to wait on.
            if (_sliderViewModel != null)
            {
                _sliderViewModel.ValueApplied += OnSliderValueApplied;
                return (sliderControl, true);
            }
            
            return (sliderControl, false);
        }

        private void OnSliderValueApplied()
        {
            // IsCloseTo with the argument 4 is used instead of exact equality between Value and
            // the int target. Until it passes, each ValueApplied simply returns and the
            // subscription stays.
            if (_sliderViewModel.Value.IsCloseTo(_value, 4d))
            {
                _nextAction.Invoke();
                Dispose();
            }
        }

        public void Skip()
        {
            _nextAction.Invoke();
            Dispose();
        }

        public void Dispose()
        {
            if (_sliderViewModel != null)
            {
                _sliderViewModel.ValueApplied -= OnSliderValueApplied;
            }

            _sliderViewModel            = null;
            _nextAction                 = null;
        }
    }
}
