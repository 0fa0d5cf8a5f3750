/*
 * Every navigation helper ends in NavigateToModule. It moves the current module into the previous
 * one under a lock, then raises ChangeModule and publishes the module through EventContainer's
 * aggregator. The async variants do this synchronously and return a completed task. The query
 * methods read the shared static fields directly.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Managers;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Tracks the current and previous module and publishes NavigationToModuleEvent on every
    /// switch. The state is shared, so the container's instance and Instance agree. While locked by
    /// licence, navigation requests are ignored.
    /// </summary>
    public class NavigationManager : INavigationManager
    {
        private static readonly object Lock = new object();
        private static NavigationManager _instance;
        /// <summary>
        /// The state is None until the first navigation, and ResetNavigation puts it back to None.
        /// </summary>
        private static NavigationToViewEnum _currentModule = NavigationToViewEnum.None;
        private static NavigationToViewEnum _previousModule = NavigationToViewEnum.None;
        private static ViewModesEnum _viewMode;
        private static bool _isLockedByLicense;
        private static bool _isFullscreenModeAurora;
        /// <summary>
        /// The delegate is static, so handlers added through any instance see every switch.
        /// </summary>
        private static Action<NavigationToViewEnum> _changeModule;

        public static NavigationManager Instance => _instance ??= new NavigationManager();

        public event Action<NavigationToViewEnum> ChangeModule
        {
            // Adding and removing handlers are read-modify-write steps, and the lock keeps
            // concurrent subscriptions from losing a handler.
            add { lock (Lock) { _changeModule += value; } }
            remove { lock (Lock) { _changeModule -= value; } }
        }

        public void ResetNavigation()
        {
            lock (Lock)
            {
                _currentModule = NavigationToViewEnum.None;
                _previousModule = NavigationToViewEnum.None;
            }
        }

        public void NavigateToViewMode(ViewModesEnum viewMode)
        {
            _viewMode = viewMode;
        }

        public void NavigateToModule(NavigationToViewEnum navigationToViewMode)
        {
            lock (Lock)
            {
                if (_isLockedByLicense)
                {
                    return;
                }

                // For example, going from Edit to Crop leaves previous Edit and current Crop.
                // Navigating to the module already current sets previous to that same module.
                _previousModule = _currentModule;
                _currentModule = navigationToViewMode;
            }

            // Handlers and the event run after the lock is released, so slow subscribers do not
            // hold up other threads navigating. They run even when the module did not change.
            _changeModule?.Invoke(navigationToViewMode);
            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().Publish(navigationToViewMode);
        }

        public Task NavigateToModuleAsync(NavigationToViewEnum navigationToViewMode)
        {
            NavigateToModule(navigationToViewMode);
            // Navigation has already finished when the completed task is returned.
            return Task.CompletedTask;
        }

        public void WaitNavigateToModule(NavigationToViewEnum navigationToViewMode)
        {
            NavigateToModule(navigationToViewMode);
        }

        public void LockByLicense()
        {
            _isLockedByLicense = true;
        }

        public void UnLockByLicense()
        {
            _isLockedByLicense = false;
        }

        public bool IsLockedByLicense => _isLockedByLicense;

        public void NavigateToPreviousModule()
        {
            // Previous may be None, and that is then published like any module. Going back also
            // records the module just left, so from Edit then Crop, going back gives current Edit
            // and previous Crop.
            NavigateToModule(_previousModule);
        }

        public void NavigateAfterDeleteFilter()
        {
            NavigateToModule(NavigationToViewEnum.Edit);
        }

        public void ExitBrushMode()
        {
            // The previous module is restored only from a mask mode; otherwise nothing happens.
            if (IsBrushMode())
            {
                NavigateToPreviousModule();
            }
        }

        public Task ExitBrushModeAsync()
        {
            ExitBrushMode();
            return Task.CompletedTask;
        }

        public Task EnterLookPreviewModeAsync()
        {
            NavigateToModule(NavigationToViewEnum.PreviewLook);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns to the module the look preview was entered from.
        /// </summary>
        public Task ExitLookPreviewModeAsync()
        {
            // The guard keeps a call made outside the preview from jumping to an unrelated
            // previous module.
            if (IsCurrentModule(NavigationToViewEnum.PreviewLook))
            {
                NavigateToPreviousModule();
            }

            return Task.CompletedTask;
        }

        public bool IsBrushMode()
        {
            return MaskModesManager.Instance.IsMaskMode(_currentModule);
        }

        public NavigationToViewEnum GetCurrentModule()
        {
            return _currentModule;
        }

        public bool IsCurrentModule(NavigationToViewEnum neededModule)
        {
            return _currentModule == neededModule;
        }

        public NavigationToViewEnum GetPreviousModule()
        {
            return _previousModule;
        }

        public void SetFullscreenModeAurora(bool isFullscreen)
        {
            _isFullscreenModeAurora = isFullscreen;
        }

        public bool IsFullscreenModeAurora()
        {
            return _isFullscreenModeAurora;
        }

        public bool IsInToolsMode()
        {
            // Crop, Transform, CloneStamp and Erase count as tool modules; mask modes are checked
            // separately through IsBrushMode.
            switch (_currentModule)
            {
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Transform:
                case NavigationToViewEnum.CloneStamp:
                case NavigationToViewEnum.Erase:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A tool or a mask brush is active.
        /// </summary>
        public bool IsInExtendedToolsMode()
        {
            return IsInToolsMode() || IsBrushMode();
        }

        /// <summary>
        /// Onboarding keeps navigation locked by licence until it finishes.
        /// </summary>
        public bool IsOnboardingMode()
        {
            // Returns the same flag as IsLockedByLicense.
            return _isLockedByLicense;
        }

        public bool IsNotCropMode()
        {
            // Also true before any navigation, when the module is None.
            return _currentModule != NavigationToViewEnum.Crop;
        }
    }
}
