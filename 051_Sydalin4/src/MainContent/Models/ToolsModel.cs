using System;
using System.Threading.Tasks;
using System.Windows;
using Common.BlurPopup.Views;
using Common.Brush.ViewModels;
using Common.Brush.Views;
using Common.CloneAndStamp.Models;
using Common.CloneAndStamp.Views;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Crop.Views;
using Common.Cursors.DynamicCursors;
using Common.DodgeBurn.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Base;
using Common.LinearGradient.Views;
using Common.MVVM;
using Common.PlaceCenter.Views;
using Common.RadialGradient.Views;
using Common.SetOrientation.Views;
using Common.Transform.Models;
using Common.Transform.Views;
using MiplWrapper;
using Prism.Events;
using Unity;
using static Common.Core.Events.DocumentEvents;
using GLImageViewControl = Common.GLImageView.Views.GLImageView;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// The editing tools of the image open in the editor. A tool command goes to its tool's module
    /// while an image is open; the module shows the tool's view over the image and its toolbar,
    /// entered with the open document and left when another module is chosen. The image may be
    /// rotated in the editor and in the crop tool, not while another tool works on it.
    /// </summary>
    public class ToolsModel : ObservableItem
    {
        private static readonly NavigationToViewEnum[] ToolModules =
        {
            NavigationToViewEnum.Brush, NavigationToViewEnum.Gradient, NavigationToViewEnum.Radial,
            NavigationToViewEnum.Crop, NavigationToViewEnum.Transform, NavigationToViewEnum.CloneStamp,
            NavigationToViewEnum.Erase, NavigationToViewEnum.ColorPicker, NavigationToViewEnum.DodgeBurn,
            NavigationToViewEnum.SetOrientation, NavigationToViewEnum.PlaceFocalLayerToolView,
        };

        /// <summary>
        /// The tools that take the image view's pointer with their own control settings.
        /// </summary>
        private static readonly NavigationToViewEnum[] DrawingTools =
        {
            NavigationToViewEnum.Brush, NavigationToViewEnum.Gradient, NavigationToViewEnum.Radial,
            NavigationToViewEnum.SetOrientation, NavigationToViewEnum.PlaceFocalLayerToolView,
            NavigationToViewEnum.CloneStamp, NavigationToViewEnum.Erase,
        };

        private const int SoftnessStep = 10;

        private readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;
        private SubscriptionToken _navigationToken;
        private object _tool;
        private object _toolView;
        private object _toolbarView;
        private InstrumentBrushPresetViewModel _cloneBrush;
        private InstrumentBrushPresetViewModel _eraseBrush;
        private DodgeBurnModel _dodgeBurn;

        public ToolsModel(IEventAggregator eventAggregator, IAdjustmentManager adjustmentManager)
        {
            _eventAggregator = eventAggregator;
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnDocumentCreated, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(OnDocumentUnloaded, ThreadOption.UIThread, true);

            var mediators = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            JoinTool(mediators.ToolsCommands.Brush, NavigationToViewEnum.Brush);
            JoinTool(mediators.ToolsCommands.Crop, NavigationToViewEnum.Crop);
            JoinTool(mediators.ToolsCommands.Gradient, NavigationToViewEnum.Gradient);
            JoinTool(mediators.ToolsCommands.Radial, NavigationToViewEnum.Radial);
            JoinTool(mediators.ToolsCommands.Transform, NavigationToViewEnum.Transform);
            JoinTool(mediators.ToolsCommands.CloneNStamp, NavigationToViewEnum.CloneStamp);
            JoinTool(mediators.ToolsCommands.Erase, NavigationToViewEnum.Erase);
            JoinTool(mediators.ToolsCommands.ColorPicker, NavigationToViewEnum.ColorPicker);

            // The brush toolbars take this check as their invert command's; the shortcut inverts
            // the mask of the current layer.
            mediators.MaskCommands.InvertMask.ActionExecute = () => _document.MasksService.InvertMask(_document, _document.CurrentLayout.ID);
            mediators.MaskCommands.InvertMask.FunctionCanExecute = () => _document?.CurrentLayout != null && NavigationManager.Instance.IsBrushMode();

            mediators.ModesCommands.DecreaseBrushSoftnessCnS.ActionExecute =
                () => _cloneBrush.Softness = Math.Max(InstrumentBrushPresetViewModel.MinSoftness, _cloneBrush.Softness - SoftnessStep);
            mediators.ModesCommands.DecreaseBrushSoftnessCnS.FunctionCanExecute = () => _cloneBrush != null;
            mediators.ModesCommands.IncreaseBrushSoftnessCnS.ActionExecute =
                () => _cloneBrush.Softness = Math.Min(InstrumentBrushPresetViewModel.MaxSoftness, _cloneBrush.Softness + SoftnessStep);
            mediators.ModesCommands.IncreaseBrushSoftnessCnS.FunctionCanExecute = () => _cloneBrush != null;

            mediators.ImageCommands.RotateLeft.ActionExecute =
                () => adjustmentManager.ChangeStateRotationAsync(RotateDirection.CounterClockwise).DontAwaitLogError();
            mediators.ImageCommands.RotateLeft.FunctionCanExecute = () => _document?.FlipRotateImageService?.GetCanRotateCCW() == true;
            mediators.ImageCommands.RotateRight.ActionExecute =
                () => adjustmentManager.ChangeStateRotationAsync(RotateDirection.Clockwise).DontAwaitLogError();
            mediators.ImageCommands.RotateRight.FunctionCanExecute = () => _document?.FlipRotateImageService?.GetCanRotateCW() == true;
        }

        /// <summary>
        /// The view of the current tool, over the editor's image; null without one.
        /// </summary>
        public object ToolView
        {
            get => _toolView;
            private set => SetProperty(ref _toolView, value);
        }

        /// <summary>
        /// The toolbar of the current tool where the tool's view does not bring its own.
        /// </summary>
        public object ToolbarView
        {
            get => _toolbarView;
            private set => SetProperty(ref _toolbarView, value);
        }

        public bool IsDrawingTool(NavigationToViewEnum module) => Array.IndexOf(DrawingTools, module) >= 0;

        /// <summary>
        /// Leaves the tool shown before, then shows the module's tool over the editor's image view
        /// and enters it with the open document.
        /// </summary>
        public void ShowTool(NavigationToViewEnum module)
        {
            ShowToolAsync(module).DontAwaitLogError();
        }

        private void JoinTool(CommandMediator mediator, NavigationToViewEnum module)
        {
            mediator.ActionExecute = () => NavigationManager.Instance.NavigateToModule(module);
            mediator.FunctionCanExecute = () => _document != null;
        }

        /// <summary>
        /// The document's flip and rotate service, made with the document, blocks rotation on each
        /// module event; this model hears the module event after the service (it asks again for
        /// each document) and then tells the service whether the module allows rotation.
        /// </summary>
        private void OnDocumentCreated(IImageDocument document)
        {
            _document = document;
            var navigation = _eventAggregator.GetEvent<NavigationToModuleEvent>();
            navigation.Unsubscribe(_navigationToken);
            _navigationToken = navigation.Subscribe(PublishRotateAbility, ThreadOption.UIThread, true);
            PublishRotateAbility(NavigationManager.Instance.GetCurrentModule());
        }

        private void OnDocumentUnloaded()
        {
            _document = null;
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Unsubscribe(_navigationToken);
        }

        private void PublishRotateAbility(NavigationToViewEnum module)
        {
            var isToolOnImage = module != NavigationToViewEnum.Crop && Array.IndexOf(ToolModules, module) >= 0;
            _eventAggregator.GetEvent<RotateAbilityChangeEvent>().Publish(!isToolOnImage);
        }

        private async Task ShowToolAsync(NavigationToViewEnum module)
        {
            var tool = _tool;
            _tool = null;
            switch (tool)
            {
                case INavigateAware navigateAware:
                    navigateAware.OnNavigateFrom();
                    break;
                case ICropImageViewModel crop:
                    await crop.OnNavigateFromAsync();
                    break;
                case ITransformModel transform:
                    await transform.ApplyLastMatrixAsync();
                    break;
                case DodgeBurnModel dodgeBurn:
                    dodgeBurn.NavigateFrom();
                    break;
            }

            FrameworkElement view = null;
            FrameworkElement toolbar = null;
            switch (_document == null ? NavigationToViewEnum.None : module)
            {
                case NavigationToViewEnum.Brush:
                    view = new BrushView(EditorImageView);
                    break;
                case NavigationToViewEnum.Gradient:
                    view = new LinearGradientView(EditorImageView);
                    break;
                case NavigationToViewEnum.Radial:
                    view = new RadialGradientView(EditorImageView);
                    break;
                case NavigationToViewEnum.SetOrientation:
                    view = new SetOrientationView(EditorImageView);
                    break;
                case NavigationToViewEnum.PlaceFocalLayerToolView:
                    view = new PlaceBlurCenterView(EditorImageView);
                    toolbar = new BlurPopupView();
                    break;
                case NavigationToViewEnum.Crop:
                    view = new DAMCropImageView();
                    toolbar = new CropToolbarView();
                    break;
                case NavigationToViewEnum.Transform:
                    _tool = IOContainer.Instance.Resolve<ITransformModel>();
                    toolbar = new TransformToolbarSydalinView { DataContext = _tool };
                    break;
                case NavigationToViewEnum.CloneStamp:
                    _cloneBrush ??= CreateInstrumentBrush(setting => _document?.CloneAndStampService?.SetBrushSetting(setting));
                    toolbar = new ToolBarCloneAndStampSydalin4View { DataContext = _cloneBrush };
                    _tool = new CloneAndStampModel(EditorImageView.ViewModel, () => ToBrushSetting(_cloneBrush));
                    break;
                case NavigationToViewEnum.Erase:
                    _eraseBrush ??= CreateInstrumentBrush(setting => _document?.EraseService?.SetBrushSetting(setting));
                    toolbar = new ToolBarCloneAndStampSydalin4View { DataContext = _eraseBrush };
                    _tool = new EraseModel(EditorImageView.ViewModel, () => ToBrushSetting(_eraseBrush));
                    break;
                case NavigationToViewEnum.DodgeBurn:
                    // One model follows the dodge and burn filter chosen between visits.
                    _tool = _dodgeBurn ??= IOContainer.Instance.Resolve<DodgeBurnModel>();
                    break;
            }

            _tool ??= view?.DataContext;
            ToolView = view;
            ToolbarView = toolbar;
            switch (_tool)
            {
                case INavigateAware navigateAware:
                    navigateAware.OnNavigateTo(_document);
                    break;
                case ICropImageViewModel crop:
                    await crop.OnNavigateToAsync(_document);
                    break;
                case ITransformModel transform:
                    transform.NavigateTo(_document);
                    await transform.PrepareTransformAsync();
                    break;
                case DodgeBurnModel dodgeBurn:
                    dodgeBurn.NavigateTo(_document);
                    break;
            }
        }

        /// <summary>
        /// The editor's one image view, the tools' views draw over it.
        /// </summary>
        private static GLImageViewControl EditorImageView => IOContainer.Instance.Resolve<GLImageViewControl>();

        /// <summary>
        /// The brush of clone and stamp or of erase, at its default size, softness and opacity;
        /// each change reaches the document's service at once.
        /// </summary>
        private static InstrumentBrushPresetViewModel CreateInstrumentBrush(Action<BrushSettingWrapper> setBrushSetting)
        {
            var brush = new InstrumentBrushPresetViewModel(new DynamicRoundCursor())
            {
                Size = InstrumentBrushPresetViewModel.DefaultSize,
                Softness = InstrumentBrushPresetViewModel.DefaultSoftness,
                Opacity = InstrumentBrushPresetViewModel.DefaultOpacity
            };
            Action apply = () => setBrushSetting(ToBrushSetting(brush));
            brush.SizeChanged += apply;
            brush.SoftnessChanged += apply;
            brush.OpacityChanged += apply;
            apply();
            return brush;
        }

        private static BrushSettingWrapper ToBrushSetting(InstrumentBrushPresetViewModel brush)
        {
            return brush.Model.ToMiplType(IOContainer.Instance.Resolve<IRenderManager>());
        }
    }
}
