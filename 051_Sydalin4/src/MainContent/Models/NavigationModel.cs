using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Login.Views;
using Common.PresetsList.ViewModels;
using Unity;
using GLImageViewControl = Common.GLImageView.Views.GLImageView;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// Chooses what the main content shows: the trial view while the licence gate is open, then the
    /// first module; the editor has the looks list beside it.
    /// </summary>
    public class NavigationModel : INavigationModel
    {
        private readonly ITutorialService _tutorialService;
        private TaskCompletionSource<bool> _trialResult;
        private object _editorView;

        public NavigationModel(ITutorialService tutorialService)
        {
            _tutorialService = tutorialService;
            NavigationManager.Instance.ChangeModule += OnModuleChanged;
        }

        public bool IsLoadAfterOnboarding { get; private set; }

        public event Action<object> CurrentViewChanged;
        public event Action<object> CurrentLeftPanelViewModelChanged;

        /// <summary>
        /// While the trial view waits for its check, it stays.
        /// </summary>
        public void SetFirstActivatedView()
        {
            if (_trialResult?.Task.IsCompleted == false)
            {
                return;
            }

            CurrentViewChanged?.Invoke(null);
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.GalleryView);
            ChangePanelVisibilityOnModuleChanged();
            // The right panel shows its default content from here on.
            IOContainer.Instance.Resolve<IRightPanelNavigationModel>().SetDefaultView();
        }

        /// <summary>
        /// Shows the trial view; true once its check succeeds, false when it is closed first.
        /// </summary>
        public Task<bool> ShowTrialViewAsync()
        {
            _trialResult = new TaskCompletionSource<bool>();
            CurrentViewChanged?.Invoke(new TrialView(() => CompleteTrialView(true)));
            return _trialResult.Task;
        }

        public void SetLoadAfterOnboardingState(bool state) => IsLoadAfterOnboarding = state;

        public void Close() => CompleteTrialView(false);

        /// <summary>
        /// The looks list is shown in the editor (and while a look is applied there); elsewhere there
        /// is no left panel. The presets model renders previews only while the list is shown.
        /// </summary>
        public void ChangePanelVisibilityOnModuleChanged()
        {
            var module = NavigationManager.Instance.GetCurrentModule();
            var isLooksVisible = module == NavigationToViewEnum.Develop || module == NavigationToViewEnum.Looks;
            CurrentLeftPanelViewModelChanged?.Invoke(isLooksVisible ? IOContainer.Instance.Resolve<PresetsListViewModel>() : null);
            EventContainer.EventInstance.EventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Publish(isLooksVisible);
        }

        public void ShowTutorialNotification() => _tutorialService.ShowTutorialNotification();

        /// <summary>
        /// The Develop module shows the image editor; it is built once and then reused.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum module)
        {
            if (module == NavigationToViewEnum.Develop)
            {
                CurrentViewChanged?.Invoke(_editorView ??= IOContainer.Instance.Resolve<GLImageViewControl>());
                ChangePanelVisibilityOnModuleChanged();
            }
        }

        private void CompleteTrialView(bool isChecked)
        {
            CurrentViewChanged?.Invoke(null);
            _trialResult?.TrySetResult(isChecked);
        }
    }
}
