/*
 * Builds the main window content once startup migration has finished. The constructor resolves the
 * top menu and tutorial service and disables the menu content. InitializeAsync then chooses a
 * catalog path source, gets the container, creates the main content view model and view, and waits
 * for both node loading and license setup before InitContent runs. InitContent either starts
 * onboarding and returns, leaving the menu disabled, or enables the menu, activates the first view
 * and runs PrepareContent, which ends by clearing the first-launch flag.
 */
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Migration;
using static Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Plugin;
using Common.Settings.Trace;
using Common.Web.Helpers;
using Sydalin.DAM.AppBase.ViewModels;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.Core.Migration;
using Sydalin4.MainContent.ViewModels;
using Sydalin4.MainContent.Views;
using Unity;

namespace Sydalin4.ViewModels
{
    public class MainWindowViewModel : MainWindowViewModelBase<MainContentViewModel>
    {
        /// <summary>
        /// Set only through MainContentViewModel, so bindings get a change notification.
        /// </summary>
        private MainContentViewModel _mainContentViewModel;
        private ITutorialService _tutorialService;

        public MainContentViewModel MainContentViewModel {
            get => _mainContentViewModel;
            set {
                // Skipping an identical instance avoids a PropertyChanged event when nothing
                // changed.
                if (_mainContentViewModel == value) {
                    return;
                }

                _mainContentViewModel = value;
                RaisePropertyChanged(nameof(MainContentViewModel));
            }
        }

        public MainWindowViewModel()
        {
            Init();
        }

        private void Init()
        {
            TopMenuViewModel = IOContainer.Instance.Resolve<TopMenuViewModel>();
            _tutorialService = IOContainer.Instance.Resolve<ITutorialService>();
            // The content stays disabled until InitContent decides that onboarding is not needed.
            TopMenuViewModel.SetContentDisabled(true);
        }

        public override async Task InitializeAsync(MigrationResult migrationResult)
        {
            ICatalogPathCreator catalogPathCreator;

            // A completed migration, or one that only added new smart catalogs, has already produced
            // the catalog, so its new path is used directly. Any other status builds the path from
            // the resolved services.
            if (migrationResult.Status == MigrationStatus.Completed
                || migrationResult.Status == MigrationStatus.OnlyNewSmartCatalogsAdded) {
                catalogPathCreator = new MigrationCatalogPathCreator(migrationResult.NewCatalogPath);
            }
            else {
                var pathsProvider = IOContainer.Instance.Resolve<IDAMPathsProvider>();
                var catalogDialog = IOContainer.Instance.Resolve<ICatalogDialog>();
                var debugSettingsProvider = IOContainer.Instance.Resolve<IDebugSettingsProvider>();

                // The final constructor argument is passed as null.
                catalogPathCreator = new CatalogPathCreator(pathsProvider, debugSettingsProvider, catalogDialog, null);
            }

            // The count is raised before the container is created, and PrepareContent later
            // publishes it with the news event.
            SettingsProvider.DAMSettings.LaunchNumber++;
            // ConfigureAwait(true) returns to the captured context, so the MainContentView below
            // is created on the UI thread.
            var container = await GetContainerAsync(catalogPathCreator).ConfigureAwait(true);
            // Only the container matters here, because the override below ignores the reader
            // argument.
            MainContentViewModel = CreateMainContentViewModel(container, null);
            TopMenuViewModel.SetContainer(container);
            MainWindowContent = new MainContentView(){DataContext = MainContentViewModel};

            // Node loading starts before the license await, so the two run at the same time, and
            // both finish before InitContent reads node state.
            var initNodesTask = container.NodeManager.InitNodesAsync();
            await MainContentViewModel.SetFirstViewLicenseAsync().ConfigureAwait(false);

            await initNodesTask.ConfigureAwait(false);

            InitContent(container);
        }

        protected override MainContentViewModel CreateMainContentViewModel(
            DAMContainer container,
            IImageReaderWrapper reader,
            IImageLoader loader,
            IPathsProvider pathsProvider,
            bool isFirstLaunch)
        {
            // Only the container is used; the reader, loader, paths provider and first-launch flag
            // are ignored.
            return new MainContentViewModel(container);
        }

        private void InitContent(DAMContainer container)
        {
            var totalImagesCount = container.ImagesManager.GetTotalImagesCount();
            // The same image count is sent under two events, each fire-and-forget through
            // DontAwait.
            Analytics.SendAsync(AnalyticsEventsEnum.StartWithImages, totalImagesCount).DontAwait();
            Analytics.SendAsync(AnalyticsEventsEnum.QuantityOfPhotosInCatalog, totalImagesCount).DontAwait();

            // Onboarding returns early, so the menu stays disabled, PrepareContent is skipped and
            // IsFirstLaunch keeps its value.
            if (CheckOnboardingNeeded(container)) {
                if (SettingsProvider.DAMSettings.IsNewOnboardingNeeded && _tutorialService.IsAllowed) {
                    _tutorialService.StartScenarioWithWelcomeScreen();
                }
                else { // No empty-catalog view in this program: the editor is shown
                    NavigationManager
                        .Instance
                        .NavigateToModule(NavigationToViewEnum.Develop);
                }
                return;
            }

            TopMenuViewModel.SetContentDisabled(false);
            MainContentViewModel.SetFirstActivatedView();
            MainContentViewModel.CheckAppArgs();
            PrepareContent(container);
        }

        private bool CheckOnboardingNeeded(DAMContainer container)
        {
            var isPlugin = PluginHelper.Instance.IsPluginMode;
            var haveImages = container.ImagesManager.HasImages();
            var haveCatalog = container.NodeManager.HasNodes() || container.NodeManager.HasCollections();

            // True only when not in plugin mode and the catalog has no nodes, collections or
            // images. For example, plugin mode with an empty catalog gives false.
            return !isPlugin && !haveCatalog && !haveImages;
        }

        private void PrepareContent(DAMContainer container)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowEvderiaNews>().Publish(SettingsProvider.DAMSettings.LaunchNumber);

            container.GalleryManager.RaiseReadyForImagesLoading();
            MainContentViewModel.LoadImageFromSettings();

            ShortcutsViewModel.InitShortcuts();

            // The flag is cleared only at the end of the normal start path.
            SettingsProvider.DAMSettings.IsFirstLaunch = false;
        }
    }
}
