/*
 * Drives the onboarding screen: it shows the current catalog path, lets the user pick a new
 * catalog folder, and brings back the full application when navigation leaves the screen.
 * Construction points the shared Close command at CloseApplication and fills the displayed path
 * from the last catalog path in settings. OnNavigateTo switches the top toolbar to onboarding mode
 * and disables the top menu. OnNavigateFrom undoes both, then unlocks navigation, starts
 * shortcuts, gallery loading and the settings panel, clears the first-launch flag, maximizes the
 * main window and publishes trial and news events. A catalog change goes through
 * OnboardingMainModel, and the shown path updates only when that call succeeds.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Sydalin4.Onboarding.Models;
using Prism.Commands;
using Common.Core.Interfaces;
using static Common.Infrastructure.Events.WebEvents;
using static Common.Infrastructure.Events.LicenseEvents;
using Sydalin.DAM.TopMenu.ViewModels;
using Common.Infrastructure.Interfaces.Models;
using Sydalin.DAM.Core.Settings;
using Common.MVVM;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Localizer.Helpers;
using Common.CustomMessageBox;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Web.Helpers;
using Sydalin.DAM.Core.Managers;

namespace Sydalin4.Onboarding.ViewModels {
    public class OnboardingMainViewModel : ObservableItem, INavigateAware {
        #region Fields

        private readonly IDispatcher _dispatcher;
        private readonly OnboardingMainModel _model;

        private readonly TopMenuViewModel _topMenuViewModel;
        private readonly ITopToolbarViewModel _topToolbar;
        private readonly IShortcutsViewModel _shortcutsViewModel;
        private readonly IDAMSettings _settings;
        private readonly GalleryManager _galleryManager;
        private readonly INavigationModel _navigationModel;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;

        private String _newCatalogPath;
        private ICommand _changeCatalogPathCommand;

        #endregion Fields

        #region Properties

        public string NewCatalogPath {
            get => _newCatalogPath;
            set {
                // Raises PropertyChanged only on a real change, so setting the same path twice
                // does not refresh the bindings again.
                if (_newCatalogPath != value) {
                    _newCatalogPath = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string NewCatalogLocate => "Your new <AppName> catalog is located here:".Translate();

        public string WelcomeToSydalin => "Welcome to <AppName>".Translate();

        /// <summary>
        /// The command is created on first access and cached, so every binding receives the same
        /// instance.
        /// </summary>
        public ICommand ChangeCatalogPathCommand => _changeCatalogPathCommand ?? (_changeCatalogPathCommand = new DelegateCommand(ChangeCatalogPathCommandExecute));

        #endregion

        #region Ctors

        public OnboardingMainViewModel(IDispatcher dispatcher, TopMenuViewModel topMenuViewModel, ITopToolbarViewModel topToolbar,
            IShortcutsViewModel shortcutsViewModel, IDAMSettings settings, GalleryManager galleryManager, 
            INavigationModel navigationModel, IRightPanelNavigationModel rightPanelNavigationModel) {
            _dispatcher = dispatcher;
            _model = new OnboardingMainModel();
            _topToolbar = topToolbar;
            _topMenuViewModel = topMenuViewModel;
            _shortcutsViewModel = shortcutsViewModel;
            _settings = settings;
            _galleryManager = galleryManager;
            _navigationModel = navigationModel;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            // Init reads _settings, so it has to run after every field has been assigned.
            Init();
        }
        #endregion

        #region Methods

        public void OnNavigateTo(IImageDocument document) {
            _topToolbar.SetOnboardingView(true);
            _topMenuViewModel.SetContentDisabled(true);
        }

        public void OnNavigateFrom() {
            _topMenuViewModel.SetContentDisabled(false);
            _topToolbar.SetOnboardingView(false);
            _navigationModel.SetLoadAfterOnboardingState(true);
            _navigationModel.SetFirstActivatedView();
            NavigationManager.Instance.UnLockByLicense();

            _shortcutsViewModel.InitShortcuts();
            _galleryManager.RaiseReadyForImagesLoading();
            _rightPanelNavigationModel.SetSettingsView();
            // IsFirstLaunch is cleared only here, when leaving the onboarding view.
            _settings.IsFirstLaunch = false;

            SetMainWindowSetting();

            EventContainer.EventInstance.EventAggregator.GetEvent<TrialChanged>().Publish();
            // The news event carries the current launch number from the static settings provider
            // as its payload.
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowEvderiaNews>().Publish(SettingsProvider.DAMSettings.LaunchNumber);
        }

        private void Init() {
            // Replaces the action of the shared Close command with CloseApplication, which closes
            // the application through the stored dispatcher.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.ActionExecute = CloseApplication;

            NewCatalogPath = _settings.LastCatalogPath;
        }


        private void SetMainWindowSetting() {
            // Application.Current can be null, for example outside a running WPF application, so
            // the null-conditional access and the early return skip window setup in that case.
            Window window = Application.Current?.MainWindow;
            if (window == null)
                return;

            // Switches the main window to manual placement and sizing, allows resizing and
            // maximizes it.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.ResizeMode = ResizeMode.CanResize;
            window.SizeToContent = SizeToContent.Manual;
            window.WindowState = WindowState.Maximized;
        }

        private void CloseApplication() {
            ApplicationHelper.CloseApplication(_dispatcher);

        }

        private void ChangeCatalogPathCommandExecute() {
            // A null or empty result is ignored, so the path stays the same, no analytics are sent
            // and no error appears.
            var newCatalogFullPath = CatalogOperationsManager.CreateCatalogPathUsingFolderDialog("", "");

            if (!String.IsNullOrEmpty(newCatalogFullPath)) {
                // Analytics are sent before the change is attempted, so failed attempts are
                // counted too.
                Analytics.SendAsync(AnalyticsEventsEnum.StatisticChangeCatalogFolderAction);

                // On failure NewCatalogPath keeps its previous value and the user sees an error
                // dialog with a single OK button.
                if (_model.TrySetNewCatalogPath(newCatalogFullPath)) {
                    NewCatalogPath = newCatalogFullPath;
                }
                else {
                    ShowChangeCatalogPathFailed("Can't change Catalog location".Translate());
                }
            }
        }

        private void ShowChangeCatalogPathFailed(String errorMessage) {
            string title = "Catalog location didn't changed".Translate();
            CustomMessageBox.ShowDialog(new MessageBoxInfo(errorMessage, title, MessageBoxButton.OK));
        }

        #endregion
    }
}
