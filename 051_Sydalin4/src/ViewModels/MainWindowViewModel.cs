/*
 * Builds the main window's content in stages. The constructor resolves the top menu and tutorial
 * service and disables the menu's content. InitializeAsync then picks a catalog path creator from
 * the migration result, opens the container, and creates the main content view model and view. It
 * also waits for node loading alongside the first-view license step. InitContent then either
 * starts onboarding and returns, or enables the menu and runs PrepareContent. The settings
 * provider's launch counter and first-launch flag are shared across these steps.
 */
using Sydalin.DAM.AppBase.ViewModels;
using Sydalin4.MainContent.ViewModels;
using Sydalin.DAM.TopMenu.ViewModels;
using Unity;
using Common.Infrastructure.ApplicationEnvironment;
using System;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;
using Sydalin.DAM.Core.Migration;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Settings.Trace;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Containers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Plugin;
using Common.Web.Helpers;
using Sydalin4.MainContent.Views;
using static Common.Infrastructure.Logics.EventContainer;
using static Common.Infrastructure.Events.WebEvents;


namespace Sydalin4.ViewModels
{
    public class MainWindowViewModel : MainWindowViewModelBase<MainContentViewModel>
    {
        private MainContentViewModel _mainContentViewModel;
        private ITutorialService _tutorialService;
        
        public MainContentViewModel MainContentViewModel
        {
            get { return _mainContentViewModel; }
            set
            {
                // Change notification fires only when a different reference is assigned, so
                // setting the same instance again raises nothing.
                if (_mainContentViewModel != value)
                {
                    _mainContentViewModel = value;
                    RaisePropertyChanged(nameof(MainContentViewModel));
                }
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
            // Content stays disabled until InitContent takes the non-onboarding path; the
            // onboarding path leaves it disabled.
            TopMenuViewModel.SetContentDisabled(true);
        }

        public override async Task InitializeAsync(MigrationResult migrationResult)
        {
            ICatalogPathCreator pathCreator;

            // Only this status uses the migration's new catalog path; every other status builds a
            // creator from the paths provider, debug settings and catalog dialog.
            if (migrationResult.Status == MigrationStatus.OnlyNewSmartCatalogsAdded)
            {
                pathCreator = new Sydalin4.Core.Migration.MigrationCatalogPathCreator(migrationResult.NewCatalogPath);
            }
            else
            {
                var pathsProvider = IOContainer.Instance.Resolve<IDAMPathsProvider>();
                var catalogDialog = IOContainer.Instance.Resolve<ICatalogDialog>();
                var debugSettings = IOContainer.Instance.Resolve<IDebugSettingsProvider>();

                pathCreator = new CatalogPathCreator(pathsProvider, debugSettings, catalogDialog);
            }

            // The counter is raised before the container opens, and PrepareContent later publishes
            // this incremented value.
            SettingsProvider.DAMSettings.LaunchNumber++;
            // ConfigureAwait(true) resumes on the captured context, so the view model and view
            // below are created there.
            DAMContainer container = await GetContainerAsync(pathCreator).ConfigureAwait(true);
            MainContentViewModel = CreateMainContentViewModel(container);

            TopMenuViewModel.SetContainer(container);

            MainWindowContent = new MainContentView
            {
                DataContext = MainContentViewModel
            };

            // Node initialization starts without being awaited so it overlaps the license step;
            // both finish before InitContent runs.
            Task initNodesTask = container.NodeManager.InitNodesAsync();

            await MainContentViewModel.SetFirstViewLicenseAsync().ConfigureAwait(false);

            await initNodesTask.ConfigureAwait(false);

            InitContent(container);
        }

        protected override MainContentViewModel CreateMainContentViewModel(DAMContainer container,
            Common.Core.Interfaces.IImageReaderWrapper reader,
            Common.Core.Interfaces.IImageLoader loader,
            Common.Infrastructure.ApplicationEnvironment.IPathsProvider pathsProvider,
            bool isFirstLaunch)
        {
            return new MainContentViewModel(container);
        }

        private void InitContent(DAMContainer container)
        {
            int totalImagesCount = container.ImagesManager.GetTotalImagesCount();
            // Analytics are sent without awaiting, so reporting the image count does not delay
            // startup.
            Analytics.SendAsync(AnalyticsEventsEnum.StartWithImages, totalImagesCount).DontAwait();

            // Returning here skips enabling the menu, shortcut setup and clearing IsFirstLaunch.
            if (CheckOnboardingNeeded(container))
            {
                // The welcome tutorial needs both the settings flag and the service's permission;
                // otherwise the Develop module is shown.
                if (SettingsProvider.DAMSettings.IsNewOnboardingNeeded && _tutorialService.IsAllowed)
                {
                    _tutorialService.StartScenarioWithWelcomeScreen();
                }
                else
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Develop);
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
            bool isPluginMode = PluginHelper.Instance.IsPluginMode;

            bool hasImages = container.ImagesManager.HasImages();
            bool hasNodesOrCollections = container.NodeManager.HasNodes() || container.NodeManager.HasCollections();

            // For example, outside plugin mode with zero images, no nodes and no collections this
            // is true; a single image, node or collection, or plugin mode, makes it false.
            bool onboardingNeeded = !isPluginMode
                                     && !hasNodesOrCollections
                                     && !hasImages;

            return onboardingNeeded;
        }

        private void PrepareContent(DAMContainer container)
        {
            // News subscribers receive the launch number that InitializeAsync incremented for this
            // run.
            EventInstance.EventAggregator.GetEvent<ShowEvderiaNews>().Publish(SettingsProvider.DAMSettings.LaunchNumber);
            container.GalleryManager.RaiseReadyForImagesLoading();
            MainContentViewModel.LoadImageFromSettings();
            ShortcutsViewModel.InitShortcuts();
            // The flag is cleared only after all preparation steps above, so an onboarding run
            // keeps it set.
            SettingsProvider.DAMSettings.IsFirstLaunch = false;
        }
    }
}
