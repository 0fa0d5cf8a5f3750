/*
 * Declares the contract for moving between application modules and view modes. It also covers
 * brush and look preview modes, license locking and queries about the current and previous module.
 * Module navigation comes in plain, async and wait forms, and the ChangeModule event carries a
 * NavigationToViewEnum value.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using System;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface INavigationManager
    {
        /// <summary>
        /// A static field declared on the interface itself, so every user of the interface shares
        /// one slot; its type is the concrete NavigationManager class, not the interface.
        /// </summary>
        public static NavigationManager Instance;
        void ResetNavigation();
        event Action<NavigationToViewEnum> ChangeModule;
        void NavigateToViewMode(ViewModesEnum viewMode);
        void NavigateToModule(NavigationToViewEnum navigationToViewMode);
        Task NavigateToModuleAsync(NavigationToViewEnum navigationToViewMode);
        void WaitNavigateToModule(NavigationToViewEnum navigationToViewMode);
        void LockByLicense();
        void UnLockByLicense();
        void NavigateToPreviousModule();
        void NavigateAfterDeleteFilter();
        void ExitBrushMode();
        Task ExitBrushModeAsync();
        Task EnterLookPreviewModeAsync();
        Task ExitLookPreviewModeAsync();
        NavigationToViewEnum GetCurrentModule();
        bool IsCurrentModule(NavigationToViewEnum neededModule);
        NavigationToViewEnum GetPreviousModule();
        void SetFullscreenModeAurora(bool isFullscreen);
        bool IsFullscreenModeAurora();
        bool IsInToolsMode();
        bool IsInExtendedToolsMode();
        bool IsOnboardingMode();
        bool IsNotCropMode();
    }
}
