/*
 * Runs an onboarding tutorial. It reacts to tutorial service requests and menu commands, copies a
 * parsed scenario's steps into a stack, and works through them one at a time. Each popped
 * StepDataModel becomes a step object whose completion callback is OnNext, so the tutorial moves
 * on when the user acts on the highlighted control or the step is skipped. For a visible step it
 * keeps the control, step name and text, computes popup and arrow placement through
 * TutorialUiLogic, and raises ScenarioStepChanged. StartOnboardingScenario must run before
 * GoToFirstStep or LoadImageAsync, because both read the scenario and stack it fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using static Common.Infrastructure.Events.TutorialEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Mediators.CommandManagers;
using Sydalin4.EducationCenter.DataModels;
using Sydalin4.EducationCenter.Interfaces;
using Sydalin4.EducationCenter.Parser;
using Unity;

namespace Sydalin4.EducationCenter.Models
{
    /// <summary>
    /// Model for tutorial Education Center
    /// </summary>
    public class TutorialModel
    {
        /// <summary>
        /// Working copy of the scenario steps. OnNext pops from it, so it shrinks as the tutorial
        /// advances, while _scenario.StepsStack keeps its full count for StepsCount.
        /// </summary>
        private Stack<StepDataModel> _stack;
        private readonly NodeCommandManager _nodeCommandManager;
        private readonly EducationCenterCommandManager _educationCenterCommands;
        /// <summary>
        /// The control, untranslated step name and text of the current visible step, kept so that
        /// Update can redo the layout later, for example after a size change.
        /// </summary>
        private Control _currentElement;
        private string _stepName;
        private string _text;
        private ITutorialService _tutorialService;
        private IPathsProvider _pathProvider;
        private OpenImagesModel _openImagesModel;
        private ScenarioDataModel _scenario;
        /// <summary>
        /// The most recent step created by OnNext. After each await it is compared with the awaited
        /// step to tell whether that step is still current.
        /// </summary>
        private ITutorialStepDataModel _lastStep;

        #region Event

        /// <summary>
        /// Scenario is finished
        /// </summary>
        public event Action<bool> ScenarioFinished;

        /// <summary>
        /// show notification of tutorial
        /// </summary>
        public event Action ShowTutorialDialog;

        /// <summary>
        /// Scenario was step changed
        /// </summary>
        public event Action<ScenarioStepInfo> ScenarioStepChanged;

        /// <summary>
        /// Step was loaded
        /// </summary>
        public event Action StepLoaded;

        /// <summary>
        /// Data was cleaned
        /// </summary>
        public event Action DataCleaned;

        /// <summary>
        /// Welcome screen was started
        /// </summary>
        public event Action WelcomeScreenStarted;

        /// <summary>
        /// Scenario was stared
        /// </summary>
        public event Action ScenarioStarted;
        #endregion

        /// <summary>
        /// Get count of step's in scenario
        /// </summary>
        public int StepsCount => _scenario.StepsStack.Count;

        /// <summary>
        /// Create Tutorial model
        /// </summary>
        [InjectionConstructor]
        public TutorialModel(ITutorialService tutorialService, OpenImagesModel openImagesModel, IPathsProvider pathsProvider)
        {
            _tutorialService = tutorialService;
            _pathProvider = pathsProvider;
            _openImagesModel = openImagesModel;

            // These service events only forward to this model's own events, except the stop
            // request, which also tears down the scenario state.
            _tutorialService.StartScenarioRequested += OnStartScenario;
            _tutorialService.StartScenarioWithWelcomeScreenRequested += OnStartScenarioWithWelcomeScreen;
            _tutorialService.StopScenarioRequested += OnStopScenarioRequested;
            _tutorialService.ShowTutorialNotificationRequested += OnShowTutorialNotificationRequested;

            var commandMediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _nodeCommandManager = commandMediator.NodeCommands;
            _educationCenterCommands = commandMediator.EducationCenterCommands;
            // The menu stop goes through the tutorial service with false, while OnNext passes true
            // when the steps run out.
            _educationCenterCommands.StopCurrentScenario.ActionExecute = () =>
            {
                _tutorialService.StopScenario(false);
            };
            _educationCenterCommands.StartOnboardingScenario.ActionExecute = StartOnboardingScenarioFromMenu;
            // CanExecute uses the same check that StartOnboardingScenarioFromMenu repeats, so a
            // direct Execute still cannot start a second tutorial.
            _educationCenterCommands.StartOnboardingScenario.FunctionCanExecute = CanStartScenario;
        }

        private void StartOnboardingScenarioFromMenu()
        {
            if (CanStartScenario())
            {
                _tutorialService.StartScenario();
            }
        }

        private bool CanStartScenario()
        {
            // A start is possible only when the service allows tutorials and no tutorial is
            // already running.
            return _tutorialService.IsAllowed && !_tutorialService.IsTutorialMode;
        }

        private void OnShowTutorialNotificationRequested()
        {
            ShowTutorialDialog?.Invoke();
        }

        /// <summary>
        /// Update ui for current step
        /// </summary>
        public void Update() 
        {
            // There is nothing to place until a visible step has set the element, and
            // CleanStepData sets it back to null.
            if (_currentElement == null)
            {
                return;
            }

            // The name and text are stored as given and passed through Translate on every update.
            var stepInfo = GetScenarioStepInfo(_currentElement, _stepName.Translate(), _text.Translate());
            ScenarioStepChanged?.Invoke(stepInfo);
        }

        /// <summary>
        /// Load sample picture
        /// </summary>
        internal async Task LoadImageAsync()
        {
            // The sample file is looked up by its scenario-given name inside the scenarios folder.
            var path = GetSampleImagePath(_scenario.SampleImageName);
            await OpenImageAsync(path).ConfigureAwait(false);
        }

        /// <summary>
        /// Go to first step
        /// </summary>
        internal void GoToFirstStep()
        {
            // Only the first step is started here; every later step is started by the previous
            // step's callback.
            OnNext();
        }

        /// <summary>
        /// Start onboarding Scenario
        /// </summary>
        internal void StartOnboardingScenario()
        {
            _scenario = ScenarioParser.GetOnboardingScenario();
            _stack?.Clear();
            // Copying a Stack through its constructor reverses the order, so the element that was
            // on top of StepsStack ends up at the bottom of _stack.
            _stack = new Stack<StepDataModel>(_scenario.StepsStack);
        }

        private void OnStopScenarioRequested(bool isFinished)
        {
            // Local state is cleared first, then OnboardingFinished is published, and then
            // ScenarioFinished reports whether the run completed.
            StopScenario();
            EventContainer.EventInstance.EventAggregator.GetEvent<OnboardingFinished>().Publish();
            ScenarioFinished?.Invoke(isFinished);
        }

        private void OnStartScenarioWithWelcomeScreen()
        {
            WelcomeScreenStarted?.Invoke();
        }

        private void OnStartScenario()
        {
            ScenarioStarted?.Invoke();
        }

        /// <summary>
        /// Called once by GoToFirstStep and then as every step's completion callback, so each
        /// click, check or Skip re-enters here to pop the next step.
        /// </summary>
        private async void OnNext()
        {
            if (!_stack.HasItems())
            {
                _tutorialService.StopScenario(true);
                return;
            }

            var item = _stack.Pop();
            // Passing OnNext itself as the callback is what chains the steps together.
            var step = GetStep(item, OnNext);
            // Set before the await, so that a stop or another OnNext during the wait replaces or
            // clears it.
            _lastStep = step;
            var (element, isVisible) = await step.GetElementAsync().ConfigureAwait(true);
            // The scenario was stopped (or started again) while the step waited for its control:
            // the step lets go of the control it found and the scenario does not go on.
            if (step != _lastStep)
            {
                step.Dispose();
                return;
            }

            // A step reports not visible when no interaction is needed. For example,
            // ButtonClickStep returns false when its toggle is already checked.
            if (isVisible)
            {
                _currentElement = element;
                // OnSizeChanged redraws once and then removes this handler.
                _currentElement.SizeChanged += OnSizeChanged;
                _stepName = _lastStep.StepName;
                _text = _lastStep.Text;

                // For a nonzero delay, DataCleaned is raised first and Update runs only after the
                // wait. For example, a Delay of 500 waits half a second before the popup data is
                // sent.
                if (_lastStep.Delay != 0)
                {
                    DataCleaned?.Invoke();
                    await Task.Delay(_lastStep.Delay).ConfigureAwait(true);
                }

                Update();
            }
            else
            {
                // After half a second the step is skipped, which calls OnNext again through its
                // callback. The check prevents skipping if a stop or another step replaced
                // _lastStep during the wait.
                await Task.Delay(500);
                if (step == _lastStep)
                {
                    step.Skip();
                }
            }

            // Raised for both branches, including after a skip has already started the next step.
            StepLoaded?.Invoke();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            // Redraws once for the new size and then stops listening.
            Update();
            if (_currentElement != null)
            {
                _currentElement.SizeChanged -= OnSizeChanged;
            }
        }

        private void StopScenario()
        {
            // The remaining steps are dropped before the current step is disposed, so nothing is
            // left for a later OnNext to pop.
            _stack?.Clear();
            CleanStepData();
            RemoveData();
        }

        private void CleanStepData()
        {
            // The shown step classes unhook their control event and drop their callback on
            // Dispose, so a late click no longer advances the tutorial.
            _lastStep?.Dispose();
            _lastStep = null;
            _currentElement = null;
            _stepName = null;
            _text = null;
        }

        private void RemoveData()
        {
            // Executes the command with an empty image list.
            _nodeCommandManager.RemoveFromOpenedImages.Execute(Enumerable.Empty<IDAMImageModel>());
        }

        private static ScenarioStepInfo GetScenarioStepInfo(Control element, string stepName, string text)
        {
            // TransformToAncestor throws if the element is not inside the main window's visual
            // tree, so the element must be loaded in that window.
            var window = Application.Current.MainWindow;
            var coordinatesRelativeToWindow =
                element.TransformToAncestor(window).Transform(new Point(0, 0));

            var currentRect = TutorialUiLogic.GetBorderRect(element, coordinatesRelativeToWindow);
            // The title is measured at 18 semibold and the body at 16 normal, and GetPopupSize
            // combines both sizes into one popup size.
            var textStepSize = TutorialUiLogic.GetTextSize(stepName, 18d, FontWeights.SemiBold);
            var textSizeText = TutorialUiLogic.GetTextSize(text, 16d, FontWeights.Normal);
            var textSize = TutorialUiLogic.GetPopupSize(textStepSize, textSizeText);
            var windowSize = new Size(window.Width, window.Height);
            // Orientation uses the window's Width and Height properties, not its client area.
            var orientation = TutorialUiLogic.GetOrientation(currentRect, windowSize);

            var textPoint = TutorialUiLogic.GetTextStartCoordinates(textSize, currentRect, orientation);
            var arrowPoint = TutorialUiLogic.GetArrowStartCoordinates(currentRect, orientation);

            return new ScenarioStepInfo(currentRect, textPoint, arrowPoint, orientation, text, stepName);
        }

        private string GetSampleImagePath(string sampleImageName)
        {
            return Path.Combine(_pathProvider.GetScenariosFolderPath(), sampleImageName);
        }

        private async Task OpenImageAsync(string path)
        {
            await _openImagesModel.OpenImagesAsync(path.ToSingleItemList()).ConfigureAwait(false);
        }

        /// <summary>
        /// Maps the step type to a step class. A Button step looks for a ToggleButton under
        /// TopToolbarViewModel whose Name equals dataStep.Name.
        /// </summary>
        private static ITutorialStepDataModel GetStep(StepDataModel dataStep, Action nextAction)
        {
            ITutorialStepDataModel result = null;
            switch (dataStep.StepControl)
            {
                case Enums.StepControlType.Button:
                    result = new ControlModels.ButtonClickStep<ToggleButton, TopToolBar.ViewModels.TopToolbarViewModel>(nextAction,
                        dataStep.Name, dataStep.StepName, dataStep.Text, dataStep.Delay);
                    break;

                case Enums.StepControlType.DropDownButton:
                    result = new ControlModels.DropDownButtonClickStep<ToggleButton>(nextAction, dataStep.Name,
                        dataStep.StepName, dataStep.Text, dataStep.Delay);
                    break;

                case Enums.StepControlType.FilterButton:
                    result = new ControlModels.OpenFilterStep(nextAction, dataStep.Name, dataStep.StepName, dataStep.Text, dataStep.Delay);
                    break;

                case Enums.StepControlType.Tab:
                    result = new ControlModels.SelectTabStep(nextAction, dataStep.FilterGroupType, dataStep.StepName, dataStep.Text, dataStep.Delay);
                    break;

                case Enums.StepControlType.Slider:
                    result = new ControlModels.SetSliderSliderValueStep(nextAction, dataStep.Name, dataStep.Value, dataStep.StepName, dataStep.Text, dataStep.Delay);
                    break;

                case Enums.StepControlType.Checkbox:
                    result = new ControlModels.CheckboxStep(nextAction, dataStep.Name, dataStep.StepName, dataStep.Text, dataStep.Delay);
                    break;                
            }

            return result;
        }
    }
}
