/*
 * Drives the onboarding screen. Construction routes the application close command here, seeds the
 * displayed catalog path from settings and subscribes to logout. Navigating in puts the toolbar
 * into onboarding mode and disables the top menu content. Navigating out restores the toolbar and,
 * unless a logout occurred during this visit, re-enables the main UI, prepares shortcuts, gallery
 * loading and the right panel, maximizes the main window and publishes the trial and news events.
 * The change-path command asks for a folder, passes it to the model, and then either updates the
 * bound path or shows an error dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.CustomMessageBox;
using Common.Infrastructure.ApplicationEnvironment;
using static Common.Infrastructure.Events.LicenseEvents;
using static Common.Infrastructure.Events.UIEvents;
using static Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Web.Helpers;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin.Onboarding.Models;
using Prism.Commands;
using Prism.Events;
using GalleryManager = Sydalin.DAM.Core.Managers.GalleryManager;

namespace Sydalin.Onboarding.ViewModels
{
    public class OnboardingMainViewModel : ObservableItem, INavigateAware
    {
        private readonly IDispatcher _dispatcher;
        private readonly TopMenuViewModel _topMenuViewModel;
        private readonly ITopToolbarViewModel _topToolbar;
        private readonly IShortcutsViewModel _shortcutsViewModel;
        private readonly IDAMSettings _settings;
        private readonly GalleryManager _galleryManager;
        private readonly INavigationModel _navigationModel;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly CatalogOperationsManager _catalogOperationsManager;
        private readonly OnboardingMainModel _model;

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Set by the logout handler and cleared on each OnNavigateTo; while true, OnNavigateFrom
        /// only leaves toolbar onboarding mode and skips restoring the main UI.
        /// </summary>
        private bool _isOnboardingCancelled;

        public string NewCatalogPath
        {
            get => _newCatalogPath;
            set
            {
                // Raises PropertyChanged only on a real change; the comparison is ordinal, so
                // assigning null over null raises nothing.
                if (_newCatalogPath != value)
                {
                    _newCatalogPath = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string NewCatalogLocate => TranslatorExtension.Translate("Your new <AppName> catalog is located here:");
        public string WelcomeToSydalin => TranslatorExtension.Translate("Welcome to <AppName>");

        private string _newCatalogPath;
        private ICommand _changeCatalogPathCommand;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public ICommand ChangeCatalogPathCommand => _changeCatalogPathCommand ?? (_changeCatalogPathCommand = new DelegateCommand(ChangeCatalogPathCommandExecute));

        public OnboardingMainViewModel(IDispatcher dispatcher, TopMenuViewModel topMenuViewModel, ITopToolbarViewModel topToolbar, IShortcutsViewModel shortcutsViewModel,
            IDAMSettings settings, GalleryManager galleryManager, INavigationModel navigationModel, IRightPanelNavigationModel rightPanelNavigationModel,
            CatalogOperationsManager catalogOperationsManager, IEventAggregator eventAggregator)
        {
            _dispatcher = dispatcher;
            // Built here rather than injected; its constructor resolves the mediator from the
            // singleton container.
            _model = new OnboardingMainModel();

            _topToolbar = topToolbar;
            _topMenuViewModel = topMenuViewModel;
            _shortcutsViewModel = shortcutsViewModel;
            _settings = settings;
            _galleryManager = galleryManager;
            _navigationModel = navigationModel;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _catalogOperationsManager = catalogOperationsManager;

            _eventAggregator = eventAggregator;

            // Runs last because Init reads _settings and _eventAggregator, which must already be
            // assigned.
            Init();
        }

        public void OnNavigateTo(IImageDocument document)
        {
            // Cleared so that a logout during an earlier visit does not suppress restoring the UI
            // on this visit.
            _isOnboardingCancelled = false;
            _topToolbar.SetOnboardingView(true);
            _topMenuViewModel.SetContentDisabled(true);
        }

        public void OnNavigateFrom()
        {
            _topToolbar.SetOnboardingView(false);

            // After a logout the top menu stays disabled and none of the main-view setup runs; the
            // toolbar was still restored above.
            if (!_isOnboardingCancelled)
            {
                _topMenuViewModel.SetContentDisabled(false);
                _navigationModel.SetFirstActivatedView();

                NavigationManager.Instance.UnLockByLicense();
                _shortcutsViewModel.InitShortcuts();
                _galleryManager.RaiseReadyForImagesLoading();
                _rightPanelNavigationModel.SetDefaultView();

                SetMainWindowSetting();

                _eventAggregator.GetEvent<TrialChanged>().Publish();
                // Takes the launch number from the static settings provider, not from the injected
                // _settings.
                _eventAggregator.GetEvent<ShowEvderiaNews>().Publish(SettingsProvider.DAMSettings.LaunchNumber);
            }
        }

        private void Init()
        {
            // Replaces the shared close command's action for the whole application, so closing
            // goes through ApplicationHelper with this instance's dispatcher.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.ActionExecute = CloseApplication;
            NewCatalogPath = _settings.LastCatalogPath;

            // With ThreadOption.UIThread the handler is delivered on the UI thread, whichever
            // thread publishes the event.
            _eventAggregator.GetEvent<EvderiaAccountLogout>().Subscribe(OnLogout, ThreadOption.UIThread);
        }

        private void OnLogout()
        {
            _isOnboardingCancelled = true;
        }

        /// <summary>
        /// Makes the main window resizable and maximized with manual placement and sizing; does
        /// nothing when there is no current application or main window.
        /// </summary>
        private static void SetMainWindowSetting()
        {
            var mainWindow = Application.Current?.MainWindow;

            if (mainWindow != null)
            {
                mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                mainWindow.ResizeMode = ResizeMode.CanResize;
                mainWindow.SizeToContent = SizeToContent.Manual;
                mainWindow.WindowState = WindowState.Maximized;
            }
        }

        private void CloseApplication()
        {
            ApplicationHelper.CloseApplication(_dispatcher);
        }

        private void ChangeCatalogPathCommandExecute()
        {
            var newCatalogLocation = _catalogOperationsManager.CreateCatalogPathUsingFolderDialog();
            // A null or empty result ends here, with no analytics event and no model call.
            if (string.IsNullOrEmpty(newCatalogLocation)) return;

            Analytics.Send(AnalyticsEventsEnum.ChooseCatalogLocation, null);
            // The displayed path changes only after the model's command succeeds; on failure the
            // previous path stays and an error dialog is shown.
            if (_model.TrySetNewCatalogPath(newCatalogLocation))
            {
                NewCatalogPath = newCatalogLocation;
            }
            else
            {
                ShowChangeCatalogPathFailed(TranslatorExtension.Translate("Can't change Catalog location"));
            }
        }

        private static void ShowChangeCatalogPathFailed(string errorMessage)
        {
            var errorTitle = TranslatorExtension.Translate("Catalog location didn't changed");
            const MessageBoxButton confirmationButton = MessageBoxButton.OK;

            // Passes int.MaxValue as the priority, the largest value an int can hold.
            CustomMessageBox.ShowDialog(new MessageBoxInfo(errorMessage, errorTitle, confirmationButton, _priority: int.MaxValue));
        }
    }
}
