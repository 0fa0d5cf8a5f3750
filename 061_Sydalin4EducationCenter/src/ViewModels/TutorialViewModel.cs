/*
 * Binds the tutorial overlay to the tutorial model's events and turns the user's clicks into calls
 * on the tutorial service. The model announces the welcome screen, the tutorial dialog, the
 * scenario start, each step and the finish, and the handlers set the matching visibility and step
 * properties the overlay binds to. StartScenarioCommand only hides the dialog and asks the service
 * to start; the overlay changes when the model raises ScenarioStarted.
 */
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Prism.Commands;
using Sydalin4.EducationCenter.DataModels;
using Sydalin4.EducationCenter.Models;
using Sydalin4.Onboarding.ViewModels;
using Sydalin4.Onboarding.Views;
using Unity;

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
        private OnboardingMainViewModel _welcomeViewModel;
        private object _welcomeScreen;
        private bool _isWelcomeScreenVisible;
        private bool _isTutorialDialogVisible;
        private bool _isScenarioRunning;

        public TutorialViewModel(TutorialModel model, ITutorialService tutorialService, IDispatcher dispatcher)
        {
            _model = model;
            _tutorialService = tutorialService;
            _dispatcher = dispatcher;

            _model.WelcomeScreenStarted += ShowWelcomeScreen;
            _model.ShowTutorialDialog += () => IsTutorialDialogVisible = true;
            _model.ScenarioStarted += OnScenarioStarted;
            _model.ScenarioStepChanged += stepInfo => StepInfo = stepInfo;
            // Cleared data drops only the shown step; IsScenarioRunning and the welcome screen
            // stay as they are.
            _model.DataCleaned += () => StepInfo = null;
            // The flag passed with the finish is not looked at: a completed and a stopped scenario
            // both close the welcome screen, clear the step and end the running state.
            _model.ScenarioFinished += isFinished =>
            {
                CloseWelcomeScreen();
                StepInfo = null;
                IsScenarioRunning = false;
            };

            StartScenarioCommand = new DelegateCommand(StartScenario);
            StopScenarioCommand = new DelegateCommand(() => _tutorialService.StopScenario(false));
            CloseTutorialDialogCommand = new DelegateCommand(() => IsTutorialDialogVisible = false);
        }

        public ScenarioStepInfo StepInfo
        {
            get => _stepInfo;
            private set => SetProperty(ref _stepInfo, value);
        }

        public bool IsWelcomeScreenVisible
        {
            get => _isWelcomeScreenVisible;
            private set => SetProperty(ref _isWelcomeScreenVisible, value);
        }

        public bool IsTutorialDialogVisible
        {
            get => _isTutorialDialogVisible;
            private set => SetProperty(ref _isTutorialDialogVisible, value);
        }

        /// <summary>
        /// From Start until the scenario finishes or is stopped.
        /// </summary>
        public bool IsScenarioRunning
        {
            get => _isScenarioRunning;
            private set => SetProperty(ref _isScenarioRunning, value);
        }

        /// <summary>
        /// The first-run welcome screen while it is shown, otherwise null.
        /// </summary>
        public object WelcomeScreen
        {
            get => _welcomeScreen;
            private set => SetProperty(ref _welcomeScreen, value);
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

        private void ShowWelcomeScreen()
        {
            // A fresh onboarding view model is resolved each time and told it is navigated to. It
            // is kept so that CloseWelcomeScreen can tell it it is left, and the view gets it
            // directly through its constructor.
            _welcomeViewModel = IOContainer.Instance.Resolve<OnboardingMainViewModel>();
            _welcomeViewModel.OnNavigateTo(null);
            WelcomeScreen = new OnboardingMainView(_welcomeViewModel);
            IsWelcomeScreenVisible = true;
        }

        /// <summary>
        /// Leaving the welcome screen puts the application into its normal state.
        /// </summary>
        private void CloseWelcomeScreen()
        {
            IsWelcomeScreenVisible = false;
            WelcomeScreen = null;
            // The null check lets this run when no welcome screen is open, as on a finish after
            // the scenario start has already closed it.
            _welcomeViewModel?.OnNavigateFrom();
            _welcomeViewModel = null;
        }

        /// <summary>
        /// The sample image is opened first; the steps are then shown on the UI thread.
        /// </summary>
        private async void OnScenarioStarted()
        {
            // The welcome screen closes and the running flag is set before the image loads, so the
            // overlay shows the running state during the load.
            CloseWelcomeScreen();
            IsScenarioRunning = true;
            _model.StartOnboardingScenario();
            // ConfigureAwait(false) lets the rest run off the UI thread, which is why the first
            // step is passed to the dispatcher instead of being called directly.
            await _model.LoadImageAsync().ConfigureAwait(false);
            await _dispatcher.InvokeAsync(_model.GoToFirstStep).ConfigureAwait(false);
        }
    }
}
