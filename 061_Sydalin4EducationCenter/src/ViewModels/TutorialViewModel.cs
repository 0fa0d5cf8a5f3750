using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Prism.Commands;
using Sydalin4.EducationCenter.DataModels;
using Sydalin4.EducationCenter.Models;

namespace Sydalin4.EducationCenter.ViewModels
{
    /// <summary>
    /// The tutorial overlay: the welcome prompt, the tutorial notification and the hint of the
    /// current step.
    /// </summary>
    public class TutorialViewModel : ObservableItem
    {
        private readonly TutorialModel _model;
        private readonly ITutorialService _tutorialService;
        private readonly IDispatcher _dispatcher;
        private ScenarioStepInfo _stepInfo;
        private bool _isWelcomeScreenVisible;
        private bool _isTutorialDialogVisible;

        public TutorialViewModel(TutorialModel model, ITutorialService tutorialService, IDispatcher dispatcher)
        {
            _model = model;
            _tutorialService = tutorialService;
            _dispatcher = dispatcher;

            _model.WelcomeScreenStarted += () => IsWelcomeScreenVisible = true;
            _model.ShowTutorialDialog += () => IsTutorialDialogVisible = true;
            _model.ScenarioStarted += OnScenarioStarted;
            _model.ScenarioStepChanged += stepInfo => StepInfo = stepInfo;
            _model.DataCleaned += () => StepInfo = null;
            _model.ScenarioFinished += isFinished => StepInfo = null;

            StartScenarioCommand = new DelegateCommand(StartScenario);
            StopScenarioCommand = new DelegateCommand(() => _tutorialService.StopScenario(false));
            CloseTutorialDialogCommand = new DelegateCommand(() => IsTutorialDialogVisible = false);
        }

        public ScenarioStepInfo StepInfo
        {
            get => _stepInfo;
            private set
            {
                if (_stepInfo != value)
                {
                    _stepInfo = value;
                    RaisePropertyChanged(nameof(StepInfo));
                }
            }
        }

        public bool IsWelcomeScreenVisible
        {
            get => _isWelcomeScreenVisible;
            private set
            {
                if (_isWelcomeScreenVisible != value)
                {
                    _isWelcomeScreenVisible = value;
                    RaisePropertyChanged(nameof(IsWelcomeScreenVisible));
                }
            }
        }

        public bool IsTutorialDialogVisible
        {
            get => _isTutorialDialogVisible;
            private set
            {
                if (_isTutorialDialogVisible != value)
                {
                    _isTutorialDialogVisible = value;
                    RaisePropertyChanged(nameof(IsTutorialDialogVisible));
                }
            }
        }

        public ICommand StartScenarioCommand { get; }

        /// <summary>
        /// Skips the welcome prompt or stops a running scenario.
        /// </summary>
        public ICommand StopScenarioCommand { get; }

        public ICommand CloseTutorialDialogCommand { get; }

        private void StartScenario()
        {
            IsTutorialDialogVisible = false;
            _tutorialService.StartScenario();
        }

        /// <summary>
        /// The sample image is opened first; the steps are then shown on the UI thread.
        /// </summary>
        private async void OnScenarioStarted()
        {
            IsWelcomeScreenVisible = false;
            _model.StartOnboardingScenario();
            await _model.LoadImageAsync().ConfigureAwait(false);
            await _dispatcher.InvokeAsync(_model.GoToFirstStep).ConfigureAwait(false);
        }
    }
}
