/*
 * Controls whether the image may be rotated or flipped and applies those orientation changes.
 * _canRotate is the only shared flag, and it is set on the UI thread from two events: navigation
 * between modules and RotateAbilityChangeEvent. Each operation runs in a fixed order.
 * FlipRotateImageManager first updates its FlipRotateInfo. That info then goes to the layers
 * manager and brush service, then to the render manager. Finally the image size is refreshed, the
 * UI is notified and a "Change orientation" history step is added.
 */
using System;
using JetBrains.Annotations;
using Common.Core.DataModels.Parameters;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Plugin;
using Common.Web.Helpers;
using MiplWrapper;
using Prism.Events;

namespace Common.Core.Services
{
    public class FlipRotateImageService : IFlipRotateImageService
    {
        private readonly IRenderManager _renderManager;

        private readonly FlipRotateImageManager _flipRotateImageManager;
        /// <summary>
        /// Taken from the global EventContainer in the constructor rather than injected.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        private readonly IHistoryService _historyService;
        private readonly ILayersManager _layersManager;
        private readonly IBrushService _brushService;
        /// <summary>
        /// False until one of the subscribed events arrives, so rotation and flip start out
        /// unavailable.
        /// </summary>
        private bool _canRotate;

        public FlipRotateImageService([NotNull] IHistoryService historyService,
            [NotNull] ILayersManager layersManager,
            [NotNull] IRenderManager renderManager,
            [NotNull] IBrushService brushService,
            [NotNull] FlipRotateImageManager flipRotateImageManager)
        {
            _historyService = historyService.OrThrowIfNull("historyService");
            _renderManager = renderManager.OrThrowIfNull("renderManager");
            _layersManager = layersManager.OrThrowIfNull("layersManager");
            _brushService = brushService.OrThrowIfNull("IBrushService");
            _flipRotateImageManager = flipRotateImageManager.OrThrowIfNull("flipRotateImageManager");

            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Subscriptions are made in the constructor and their handlers run on the UI thread.
            Init();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RotateAbilityChangeEvent>().Subscribe(OnRotateAbilityChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// The payload is stored as is, so a true value enables both rotation and flipping.
        /// </summary>
        private void OnRotateAbilityChanged(bool isRotationBlocked)
        {
            _canRotate = isRotationBlocked;
        }

        /// <summary>
        /// Only the lighting, global scale and smooth skin modules enable orientation changes.
        /// Every other module, including any value not listed, disables them.
        /// </summary>
        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            switch (module)
            {
                case NavigationToViewEnum.EditView:
                case NavigationToViewEnum.AdjustView:
                case NavigationToViewEnum.VLEView:
                case NavigationToViewEnum.BrushView:
                case NavigationToViewEnum.TextLayerView:
                case NavigationToViewEnum.ExportView:
                case NavigationToViewEnum.ShareView:
                case NavigationToViewEnum.SettingsView:
                case NavigationToViewEnum.TransparencyView:
                case NavigationToViewEnum.PreRecognitionView:
                case NavigationToViewEnum.TwoStepsRemoval:
                case NavigationToViewEnum.InpaintBrush:
                case NavigationToViewEnum.DensityIntensity:
                case NavigationToViewEnum.BrushMask:
                case NavigationToViewEnum.ColorsView:
                case NavigationToViewEnum.ColorsPicker:
                case NavigationToViewEnum.LayersResolutionView:
                    _canRotate = false;
                    break;

                case NavigationToViewEnum.LighningView:
                case NavigationToViewEnum.GlobalScaleView:
                case NavigationToViewEnum.SmoothSkinView:
                    _canRotate = true;
                    break;

                default:
                    _canRotate = false;
                    break;
            }
        }

        /// <summary>
        /// Rotation also needs the plugin check to pass; flipping depends on _canRotate alone.
        /// </summary>
        public bool GetCanRotateCCW() => _canRotate && PluginHelper.Instance.CheckForAllowRotation();

        public bool GetCanRotateCW() => _canRotate && PluginHelper.Instance.CheckForAllowRotation();

        public bool GetCanFlip() => _canRotate;

        /// <summary>
        /// The manager changes FlipRotateInfo first; the steps below read that updated info.
        /// </summary>
        public void RotateCW(IImageDocument document)
        {
            _flipRotateImageManager.RotateCW();
            UpdateProcessing(document);
            UpdateDocumentAfterFlipRotate(document);
        }

        public void RotateCCW(IImageDocument document)
        {
            _flipRotateImageManager.RotateCCW();
            UpdateProcessing(document);
            UpdateDocumentAfterFlipRotate(document);
        }

        public void FlipVertical(IImageDocument document)
        {
            _flipRotateImageManager.FlipVertical();
            UpdateProcessing(document);
            UpdateDocumentAfterFlipRotate(document);
        }

        public void FlipHorizontal(IImageDocument document)
        {
            _flipRotateImageManager.FlipHorizontal();
            UpdateProcessing(document);
            UpdateDocumentAfterFlipRotate(document);
        }

        /// <summary>
        /// Uses the reset-specific UI notification but still records a history step.
        /// </summary>
        public void ResetFlipRotate(IImageDocument document)
        {
            _flipRotateImageManager.ResetFlipRotate();
            UpdateProcessing(document);
            UpdateDocumentAfterFlipRotateReset(document);
        }

        private void SaveHistoryStep(System.Threading.CancellationToken cancellationToken)
        {
            // string.Format gets no arguments here, so the translated text is used unchanged.
            var text = string.Format(TranslatorExtension.Translate("Change orientation"));
            _historyService.AddStep(new AddStepParameters(text), cancellationToken);
        }

        /// <summary>
        /// Processing receives the new orientation before the render manager, layers first, then
        /// brushes.
        /// </summary>
        private void UpdateProcessing(IImageDocument document)
        {
            _layersManager.SetImageOrientation(document, _flipRotateImageManager.FlipRotateInfo, true);
            _brushService.SetImageOrientation(document, _flipRotateImageManager.FlipRotateInfo);
        }

        private void UpdateDocumentAfterFlipRotate(IImageDocument document)
        {
            // The renderer gets the orientation before the image size is refreshed and the UI is
            // notified; the history step is added last.
            _renderManager.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo);
            _flipRotateImageManager.UpdateImageSize();
            _flipRotateImageManager.RaiseUIUpdate();
            SaveHistoryStep(document.CancellationToken);
        }

        private void UpdateDocumentAfterFlipRotateReset(IImageDocument document)
        {
            _renderManager.SetImageOrientation(_flipRotateImageManager.FlipRotateInfo);
            _flipRotateImageManager.UpdateImageSize();
            _flipRotateImageManager.RaiseUIUpdateAfterReset();
            SaveHistoryStep(document.CancellationToken);
        }
    }
}
