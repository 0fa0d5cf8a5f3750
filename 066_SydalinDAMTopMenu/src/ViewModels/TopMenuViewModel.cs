using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Mediators.CommandManagers;

namespace Sydalin.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// The menu bar over the main window. Items that need a catalog stay disabled until the
    /// container is set and the content is enabled.
    /// </summary>
    public class TopMenuViewModel : ObservableItem
    {
        private readonly ITutorialService _tutorialService;
        private bool _isContentDisabled;
        private DAMContainer _container;
        private DelegateCommand _startTutorialCommand;
        private DelegateCommand _stopTutorialCommand;
        private DelegateCommand _aboutCommand;

        public FileMenuViewModel FileMenuViewModel { get; }

        public DAMContainer Container
        {
            get => _container;
            private set
            {
                if (_container != value)
                {
                    _container = value;
                    RaisePropertyChanged(nameof(Container));
                    RaisePropertyChanged(nameof(IsContentEnabled));
                }
            }
        }

        public bool IsContentDisabled
        {
            get => _isContentDisabled;
            private set
            {
                if (_isContentDisabled != value)
                {
                    _isContentDisabled = value;
                    RaisePropertyChanged(nameof(IsContentDisabled));
                    RaisePropertyChanged(nameof(IsContentEnabled));
                }
            }
        }

        public bool IsContentEnabled => !IsContentDisabled && Container != null;

        /// <summary>
        /// Starts the tutorial unless one runs or tutorials are not allowed. The menu binds it with
        /// the main window, before the tutorial sets its handler, so it asks the tutorial's state.
        /// </summary>
        public DelegateCommand StartTutorialCommand => _startTutorialCommand ??=
            new DelegateCommand(EducationCenterCommands.StartOnboardingScenario.Execute, () => _tutorialService.IsAllowed && !_tutorialService.IsTutorialMode);

        /// <summary>
        /// Stops the tutorial; only while one runs.
        /// </summary>
        public DelegateCommand StopTutorialCommand => _stopTutorialCommand ??=
            new DelegateCommand(EducationCenterCommands.StopCurrentScenario.Execute, () => _tutorialService.IsTutorialMode);

        public DelegateCommand AboutCommand => _aboutCommand ??= new DelegateCommand(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.AboutView));

        private static EducationCenterCommandManager EducationCenterCommands =>
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().EducationCenterCommands;

        public TopMenuViewModel(FileMenuViewModel fileMenuViewModel, ITutorialService tutorialService)
        {
            FileMenuViewModel = fileMenuViewModel;
            _tutorialService = tutorialService;
            // The tutorial items follow the tutorial's start and stop.
            _tutorialService.StartScenarioRequested += RaiseTutorialCommandsChanged;
            _tutorialService.StartScenarioWithWelcomeScreenRequested += RaiseTutorialCommandsChanged;
            _tutorialService.StopScenarioRequested += _ => RaiseTutorialCommandsChanged();
        }

        public void SetContentDisabled(bool isDisabled)
        {
            IsContentDisabled = isDisabled;
            FileMenuViewModel.IsContentEnabled = IsContentEnabled;
        }

        public void SetContainer(DAMContainer container)
        {
            Container = container;
            FileMenuViewModel.IsContentEnabled = IsContentEnabled;
        }

        private void RaiseTutorialCommandsChanged()
        {
            _startTutorialCommand?.RaiseCanExecuteChanged();
            _stopTutorialCommand?.RaiseCanExecuteChanged();
        }
    }
}
