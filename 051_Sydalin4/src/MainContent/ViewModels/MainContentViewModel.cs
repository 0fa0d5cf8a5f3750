using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.GLImageView.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Models;
using Common.MVVM;
using Common.Plugin;
using Common.PresetsList.ViewModels;
using Common.ShowHotAndColdPixelsPanel.ViewModels;
using Common.Web.Licensing;
using Sydalin.WebView.Helpers;
using Sydalin.Core.Documents;
using Sydalin.Core.Storages;
using Sydalin.DAM.Core.Containers;
using Sydalin.RightPanel.ViewModels;
using Sydalin.Layers.Models;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin4.Gallery.ViewModels;
using Sydalin4.MainContent.Models;
using Sydalin.DAM.ImportImagesDialog;
using Sydalin.DAM.Search.ViewModels;
using Sydalin4.Managers;
using Unity;
using static Common.Core.Events.DocumentEvents;
using static Common.Infrastructure.Events.WebEvents;
using BatchNavigationModel = Common.BatchProcessing.Models.NavigationModel;

namespace Sydalin4.MainContent.ViewModels
{
    /// <summary>
    /// The main window's content: the view the navigation model asks for, over the catalog
    /// container.
    /// </summary>
    public class MainContentViewModel : ObservableItem
    {
        private readonly INavigationModel _navigationModel;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IArgumentsProvider _argumentsProvider;
        private readonly IPluginManager _pluginManager;
        private readonly OpenImagesModel _openImagesModel;
        // Handles the show/hide clipping command of the shortcuts for the editor's image.
        private readonly ShowHotAndColdPixelsViewModel _hotAndColdPixelsViewModel = new ShowHotAndColdPixelsViewModel();
        private object _currentView;
        private object _currentLeftPanelViewModel;
        private bool _isLeftPanelVisible = true;
        private bool _isRightPanelVisible = true;
        private IImageDocument _document;
        private object _currentRightPanelViewModel;

        public DAMContainer Container { get; }

        /// <summary>
        /// The editing tools: their commands, and the view and toolbar of the current one.
        /// </summary>
        public ToolsModel Tools { get; } = IOContainer.Instance.Resolve<ToolsModel>();

        public object CurrentView
        {
            get => _currentView;
            private set => SetProperty(ref _currentView, value);
        }

        /// <summary>
        /// The panel beside the current view (the looks list in the editor), or null.
        /// </summary>
        public object CurrentLeftPanelViewModel
        {
            get => _currentLeftPanelViewModel;
            private set => SetProperty(ref _currentLeftPanelViewModel, value);
        }

        public bool IsLeftPanelVisible
        {
            get => _isLeftPanelVisible;
            private set => SetProperty(ref _isLeftPanelVisible, value);
        }

        /// <summary>
        /// The editing panel beside the editor.
        /// </summary>
        public bool IsRightPanelVisible
        {
            get => _isRightPanelVisible;
            private set => SetProperty(ref _isRightPanelVisible, value);
        }

        /// <summary>
        /// The right panel (059) once the right panel navigation shows its view, or null before.
        /// </summary>
        public object CurrentRightPanelViewModel
        {
            get => _currentRightPanelViewModel;
            private set => SetProperty(ref _currentRightPanelViewModel, value);
        }

        public MainContentViewModel(DAMContainer container)
        {
            Container = container;
            _navigationModel = IOContainer.Instance.Resolve<INavigationModel>();
            _licenseChecker = IOContainer.Instance.Resolve<ILicenseChecker>();
            _argumentsProvider = IOContainer.Instance.Resolve<IArgumentsProvider>();
            _pluginManager = IOContainer.Instance.Resolve<IPluginManager>();
            _openImagesModel = IOContainer.Instance.Resolve<OpenImagesModel>();
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamFilesCommands.OpenImages.ActionExecute =
                _openImagesModel.OpenImagesFromDialog;
            _navigationModel.CurrentViewChanged += view => CurrentView = view;
            _navigationModel.CurrentLeftPanelViewModelChanged += viewModel => CurrentLeftPanelViewModel = viewModel;
            // In plug-in mode the host's arguments name the image to edit and where the result goes.
            if (PluginHelper.Instance.IsPluginMode)
            {
                _pluginManager.Initialize(_argumentsProvider.Args);
            }

            IOContainer.Instance.Resolve<IRightPanelNavigationModel>().CurrentViewChanged +=
                _ => CurrentRightPanelViewModel = IOContainer.Instance.Resolve<RightPanelViewModel>();
            JoinParts();
            JoinCatalog();
            JoinWindowCommands();
            JoinPanelCommands();
        }

        /// <summary>
        /// The batch dialog answers the shortcuts' batch command and closes itself through the same
        /// mediators; the news window answers the news the main window asks for at start; the phone
        /// sharing starts (it keeps the editor's latest image and answers the share command); save,
        /// export and print answer for the open image, and the looks list (with its adjustment
        /// manager) and the layers of the open document (which answer the layer commands) are made
        /// now, so they hear of the first image opened.
        /// </summary>
        private static void JoinParts()
        {
            var batch = IOContainer.Instance.Resolve<BatchNavigationModel>();
            var batchCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().BatchCommands;
            batchCommands.ShowBatch.ActionExecute = batch.ShowBatch;
            batchCommands.ShowBatch.FunctionCanExecute = batch.CanShowBatch;
            batchCommands.CloseBatch.ActionExecute = batch.CloseBatch;
            IOContainer.Instance.Resolve<DocumentFilesManager>();
            IOContainer.Instance.Resolve<PresetsListViewModel>();
            IOContainer.Instance.Resolve<LayersModel>();

            var webHelper = new WebHelper(IOContainer.Instance.Resolve<IHardwareHelper>(), IOContainer.Instance.Resolve<IApplicationInfo>().AppName, null, null, null);
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowEvderiaNews>()
                          .Subscribe(launchNumber => webHelper.ShowEvderiaNewsAsync(launchNumber).DontAwaitLogError(), true);

            // The zoom commands of the shortcuts reach the editor's image.
            new ImageSettingsModel(IOContainer.Instance.Resolve<IRenderManager>(),
                CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>(), IOContainer.Instance.Resolve<SydalinStorage>());

            IOContainer.Instance.Resolve<IDeviceModel>().StartConnect();
        }

        /// <summary>
        /// The add-folder command shows the import dialog, the search command the search beside the
        /// gallery.
        /// </summary>
        private static void JoinCatalog()
        {
            var damCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            damCommands.NodeCommands.AddRefFolder.ActionExecute = IOContainer.Instance.Resolve<ImportDialog>().Show;
            damCommands.PanelsVisibilityCommands.SearchDialogVisibilityChange.ActionExecute =
                IOContainer.Instance.Resolve<SearchViewModel>().ChangeSearchVisibility;
        }

        /// <summary>
        /// The main window's commands: close, full screen, and switching between the gallery and
        /// the editor, which needs an image opened in the editor.
        /// </summary>
        private void JoinWindowCommands()
        {
            var commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            commands.FilesCommands.Close.ActionExecute = () => Application.Current.MainWindow.Close();
            commands.ContentCommands.FullScreen.ActionExecute = ChangeFullScreen;
            commands.GalleryCommands.SwitchView.ActionExecute = SwitchView;
            commands.GalleryCommands.SwitchView.FunctionCanExecute = () => _document != null;
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => _document = document, true);
        }

        /// <summary>
        /// All side panels (the gallery's library too) are hidden together, or shown together when
        /// all are hidden; the editing panel and the library also on their own.
        /// </summary>
        private void JoinPanelCommands()
        {
            var gallery = IOContainer.Instance.Resolve<GalleryViewModel>();
            var panelsCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
            panelsCommands.PanelsVisibilityChange.ActionExecute = () =>
                IsLeftPanelVisible = IsRightPanelVisible = gallery.IsLibraryVisible = !IsLeftPanelVisible && !IsRightPanelVisible && !gallery.IsLibraryVisible;
            panelsCommands.EditPanelVisibilityChange.ActionExecute = () => IsRightPanelVisible = !IsRightPanelVisible;
            panelsCommands.LibraryPanelVisibilityChange.ActionExecute = () => gallery.IsLibraryVisible = !gallery.IsLibraryVisible;
        }

        /// <summary>
        /// From the gallery (its module, or the catalog's) to the editor, from anywhere else to the
        /// gallery.
        /// </summary>
        private static void SwitchView()
        {
            var isGallery = NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.GalleryView)
                            || NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.DAM);
            NavigationManager.Instance.NavigateToModule(isGallery ? NavigationToViewEnum.Develop : NavigationToViewEnum.GalleryView);
        }

        /// <summary>
        /// Full screen is the main window without its frame, over the whole screen; leaving it
        /// restores the frame.
        /// </summary>
        private static void ChangeFullScreen()
        {
            var window = Application.Current.MainWindow;
            var isFullScreen = window.WindowStyle == WindowStyle.None;
            // A maximized window covers the taskbar only when it is maximized after losing its frame.
            window.WindowState = WindowState.Normal;
            window.WindowStyle = isFullScreen ? WindowStyle.SingleBorderWindow : WindowStyle.None;
            window.WindowState = isFullScreen ? WindowState.Normal : WindowState.Maximized;
        }

        /// <summary>
        /// Without a membership the modules are locked and the trial view is shown until it opens
        /// the gate: its check confirms a membership, or continue-trial is allowed to unlock
        /// navigation; closed otherwise, it is shown again. The start (onboarding and content)
        /// waits for it.
        /// </summary>
        public async Task SetFirstViewLicenseAsync()
        {
            if (_licenseChecker.IsTrial)
            {
                NavigationManager.Instance.LockByLicense();
                while (!await _navigationModel.ShowTrialViewAsync().ConfigureAwait(true) && NavigationManager.Instance.IsLockedByLicense)
                {
                }

                NavigationManager.Instance.UnLockByLicense();
            }
        }

        public void SetFirstActivatedView() => _navigationModel.SetFirstActivatedView();

        /// <summary>
        /// An image file named on the command line is opened in the editor, a look pack named there
        /// goes to the looks list. In plug-in mode the host's image is opened from the settings.
        /// </summary>
        public void CheckAppArgs()
        {
            if (LoadPresetPackFromArgs())
            {
                return;
            }

            var imagePath = _argumentsProvider.Args?.FirstOrDefault(File.Exists);
            if (imagePath != null && !_pluginManager.IsPluginMode)
            {
                _openImagesModel.OpenImagesAsync(new List<string> { imagePath }).DontAwaitLogError();
            }
        }

        /// <summary>
        /// A look pack named on the command line is imported by the looks list: at once when the list
        /// exists, else when it is made (it reads the same property).
        /// </summary>
        private bool LoadPresetPackFromArgs()
        {
            var packPath = IOContainer.Instance.Resolve<ILoadManager<ISydalinImageDocument>>().GetLoadingFilePresetPack(_argumentsProvider.Args);
            if (packPath == null)
            {
                return false;
            }

            Application.Current.Properties["PresetsFilePathArgName"] = packPath;
            IOContainer.Instance.Resolve<IUIController>().LoadNewGroupPreset();
            return true;
        }

        /// <summary>
        /// In plug-in mode the host's settings name the image to edit.
        /// </summary>
        public void LoadImageFromSettings()
        {
            if (_pluginManager.IsPluginMode && File.Exists(_pluginManager.OriginalImagePath))
            {
                _openImagesModel.OpenImagesAsync(new List<string> { _pluginManager.OriginalImagePath }).DontAwaitLogError();
            }
        }
    }
}
