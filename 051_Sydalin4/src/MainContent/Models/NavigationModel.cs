using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.Hand.ViewModels;
using Common.Hand.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Login.Views;
using Common.PresetsList.ViewModels;
using Common.ShortInfoPanel.Views;
using Prism.Events;
using Sydalin.DAM.About.Views;
using Sydalin.DAM.Info.ViewModels;
using Sydalin.DAM.Search.ViewModels;
using Sydalin.PreviewImage.Models;
using Sydalin4.Gallery.ViewModels;
using Sydalin4.Gallery.Views;
using Sydalin4.PresetsList.Views;
using Unity;
using static Common.Core.Events.DocumentEvents;
using GLImageViewControl = Common.GLImageView.Views.GLImageView;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// Chooses what the main content shows: the trial view while the licence gate is open, then the
    /// first module; the editor has the looks list beside it, the catalog modules show the gallery.
    /// </summary>
    public class NavigationModel : INavigationModel
    {
        private readonly ITutorialService _tutorialService;
        private TaskCompletionSource<bool> _trialResult;
        private object _editorView;
        private HandViewModel _handViewModel;
        private bool _isHandActive;
        private PreviewLookImageView _previewLookView;
        private bool _isPreviewLookActive;
        private IImageDocument _document;
        private GalleryView _galleryView;
        private PreviewImageModel _previewImageModel;

        public NavigationModel(ITutorialService tutorialService)
        {
            _tutorialService = tutorialService;
            NavigationManager.Instance.ChangeModule += OnModuleChanged;
            NavigationManager.Instance.ChangeModule += OnAboutRoute;
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>()
                          .Subscribe(document => _document = document, ThreadOption.UIThread, true);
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

            // Leaving the welcome screen without the tutorial offers it once more.
            if (IsLoadAfterOnboarding && !_tutorialService.IsTutorialMode)
            {
                ShowTutorialNotification();
            }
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
        /// The looks list is shown in the editor (and while a look is applied or previewed there);
        /// elsewhere there is no left panel. The presets model renders previews only while the list
        /// is shown.
        /// </summary>
        public void ChangePanelVisibilityOnModuleChanged()
        {
            var module = NavigationManager.Instance.GetCurrentModule();
            var isLooksVisible = module == NavigationToViewEnum.Develop || module == NavigationToViewEnum.Looks
                                 || module == NavigationToViewEnum.PreviewLook;
            CurrentLeftPanelViewModelChanged?.Invoke(isLooksVisible ? IOContainer.Instance.Resolve<PresetsListViewModel>() : null);
            EventContainer.EventInstance.EventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Publish(isLooksVisible);
        }

        public void ShowTutorialNotification() => _tutorialService.ShowTutorialNotification();

        /// <summary>
        /// The editing modules (the editor with its looks, tools and masks) show the image editor,
        /// built once and then reused; a tool module shows its tool over the image. The hand is the
        /// editor's mode while no tool draws on the image: it leaves before such a tool comes and
        /// comes back after the tool has gone. The catalog modules show the gallery, also built once.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum module)
        {
            if (GalleryViewModel.IsGalleryModule(module))
            {
                CurrentViewChanged?.Invoke(_galleryView ??= CreateGalleryView());
                ChangePanelVisibilityOnModuleChanged();
            }

            var tools = IOContainer.Instance.Resolve<ToolsModel>();
            var isHand = IsEditorModule(module) && !tools.IsDrawingTool(module);
            if (!isHand)
            {
                SetHandActive(false);
            }

            tools.ShowTool(module);
            if (!IsEditorModule(module))
            {
                SetPreviewLookActive(false);
                return;
            }

            _editorView ??= CreateEditorView();
            // While a look is previewed its picture stands in the editor's place.
            SetPreviewLookActive(module == NavigationToViewEnum.PreviewLook);
            CurrentViewChanged?.Invoke(module == NavigationToViewEnum.PreviewLook ? _previewLookView : _editorView);
            SetHandActive(isHand);
            ChangePanelVisibilityOnModuleChanged();
        }

        private static bool IsEditorModule(NavigationToViewEnum module)
        {
            switch (module)
            {
                case NavigationToViewEnum.Develop:
                case NavigationToViewEnum.Edit:
                case NavigationToViewEnum.Filters:
                case NavigationToViewEnum.FilterList:
                case NavigationToViewEnum.Looks:
                case NavigationToViewEnum.PreviewLook:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Transform:
                case NavigationToViewEnum.CloneStamp:
                case NavigationToViewEnum.Erase:
                case NavigationToViewEnum.Orientation:
                case NavigationToViewEnum.DodgeBurn:
                case NavigationToViewEnum.SetOrientation:
                case NavigationToViewEnum.PlaceFocalLayerToolView:
                case NavigationToViewEnum.ColorPicker:
                    return true;
                default:
                    return MaskModesManager.Instance.IsMaskMode(module);
            }
        }

        /// <summary>
        /// The image view in the hand's view, with the short info panel under it.
        /// </summary>
        private object CreateEditorView()
        {
            var imageView = IOContainer.Instance.Resolve<GLImageViewControl>();
            _handViewModel = new HandViewModel(IOContainer.Instance.Resolve<IRenderManager>(), IOContainer.Instance.Resolve<ILayersManager>(), imageView);
            _previewLookView = new PreviewLookImageView(imageView);
            var shortInfoPanel = new ShortInfoPanelView();
            DockPanel.SetDock(shortInfoPanel, Dock.Bottom);
            return new DockPanel { Children = { shortInfoPanel, new HandView(_handViewModel) } };
        }

        /// <summary>
        /// Entering loads the image view's settings for the current document; leaving unloads them.
        /// </summary>
        private void SetHandActive(bool isActive)
        {
            if (_handViewModel == null || _isHandActive == isActive)
            {
                return;
            }

            _isHandActive = isActive;
            if (isActive)
            {
                _handViewModel.OnNavigateTo(_document);
            }
            else
            {
                _handViewModel.OnNavigateFrom();
            }
        }

        /// <summary>
        /// The about route opens the about window once every listener has this navigation, and goes
        /// back to the previous module when the window is closed.
        /// </summary>
        private static void OnAboutRoute(NavigationToViewEnum module)
        {
            if (module == NavigationToViewEnum.AboutView)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    new AboutSydalinWindow().ShowDialog();
                    NavigationManager.Instance.NavigateToPreviousModule();
                });
            }
        }

        /// <summary>
        /// The gallery has the search and the info panel beside it. The selected image's preview
        /// model is made with it: it gives the looks the selected image's preview.
        /// </summary>
        private GalleryView CreateGalleryView()
        {
            var view = new GalleryView(IOContainer.Instance.Resolve<GalleryViewModel>(), IOContainer.Instance.Resolve<SearchViewModel>(),
                IOContainer.Instance.Resolve<ExifInfoViewModel>());
            _previewImageModel = IOContainer.Instance.Resolve<PreviewImageModel>();
            _previewImageModel.GetSizeView = () => new Size(view.ActualWidth, view.ActualHeight);
            return view;
        }

        /// <summary>
        /// The look preview shows the pictures the looks list renders only while it is shown.
        /// </summary>
        private void SetPreviewLookActive(bool isActive)
        {
            if (_previewLookView == null || _isPreviewLookActive == isActive)
            {
                return;
            }

            _isPreviewLookActive = isActive;
            var viewModel = (INavigateAware)_previewLookView.DataContext;
            if (isActive)
            {
                viewModel.OnNavigateTo(_document);
            }
            else
            {
                viewModel.OnNavigateFrom();
            }
        }

        private void CompleteTrialView(bool isChecked)
        {
            CurrentViewChanged?.Invoke(null);
            _trialResult?.TrySetResult(isChecked);
        }
    }
}
