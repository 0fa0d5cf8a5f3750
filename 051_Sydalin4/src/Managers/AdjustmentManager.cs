using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Prism.Events;
using Sydalin.DAM.Core.Mediators;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Managers
{
    /// <summary>
    /// Copy, paste, reset, flip and rotate of the adjustments of the image open in the editor, the
    /// selected image. It is the only image open, so there is no other image to sync to.
    /// </summary>
    public class AdjustmentManager : IAdjustmentManager
    {
        private readonly IPresetsService _presetsService;
        private readonly ILayersManager _layersManager;
        private IImageDocument _document;
        private IFiltersGroupDTO _copiedAdjustment;

        public AdjustmentManager(IPresetsService presetsService, ILayersManager layersManager, IEventAggregator eventAggregator)
        {
            _presetsService = presetsService;
            _layersManager = layersManager;

            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => _document = document, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(() => _document = null, ThreadOption.UIThread, true);

            // The shortcuts' copy, paste, reset and sync of adjustments.
            var galleryCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().GalleryCommands;
            galleryCommands.CopyAdjustment.ActionExecute = CopyAdjustmentFromSelectedImage;
            galleryCommands.CopyAdjustment.FunctionCanExecute = () => _document != null;
            galleryCommands.PasteAdjustment.ActionExecute = () => PasteAdjustmentAsync(CancellationToken.None);
            galleryCommands.PasteAdjustment.FunctionCanExecute = CanPasteAdjustment;
            galleryCommands.ResetAdjustment.ActionExecute = () => ResetAdjustmentAsync(CancellationToken.None);
            galleryCommands.ResetAdjustment.FunctionCanExecute = CanResetAdjustment;
            galleryCommands.SyncAdjustment.ActionExecute = () => SyncAdjustmentsAsync(CancellationToken.None);
            galleryCommands.SyncAdjustment.FunctionCanExecute = CanSyncAdjustment;
        }

        public Task PasteAdjustmentAsync(CancellationToken token)
        {
            if (!CanPasteAdjustment())
            {
                return Task.CompletedTask;
            }

            var document = _document;
            var adjustment = _copiedAdjustment.Clone();
            // Applied off the UI thread, as a look is.
            return Task.Run(() => _presetsService.SetPreset(document, _layersManager, adjustment, document.HistoryService,
                                                            TranslatorExtension.Translate("Paste Adjustments")), token);
        }

        public Task SyncAdjustmentsAsync(CancellationToken token) => Task.CompletedTask;

        public Task ResetAdjustmentAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            return ResetAdjustmentForSelectedImageAsync();
        }

        public Task ChangeStateFlipAsync(FlipDirection flipDirection)
        {
            var document = _document;
            if (document?.FlipRotateImageService?.GetCanFlip() == true)
            {
                if (flipDirection == FlipDirection.Horizontal)
                {
                    document.FlipRotateImageService.FlipHorizontal(document);
                }
                else
                {
                    document.FlipRotateImageService.FlipVertical(document);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Resets every filter of the current layer as one history step.
        /// </summary>
        public Task ResetAdjustmentForSelectedImageAsync()
        {
            if (!CanResetAdjustment())
            {
                return Task.CompletedTask;
            }

            var document = _document;
            return Task.Run(() => document.FiltersService.ResetAllFilters(document, document.CurrentLayer.Name));
        }

        public Task ChangeStateRotationAsync(RotateDirection rotateDirection)
        {
            var service = _document?.FlipRotateImageService;
            if (rotateDirection == RotateDirection.Clockwise && service?.GetCanRotateCW() == true)
            {
                service.RotateCW(_document);
            }
            else if (rotateDirection == RotateDirection.CounterClockwise && service?.GetCanRotateCCW() == true)
            {
                service.RotateCCW(_document);
            }

            return Task.CompletedTask;
        }

        public void CopyAdjustmentFromSelectedImage()
        {
            _copiedAdjustment = _document?.CurrentLayer?.FiltersGroup?.Clone();
        }

        public bool CanResetAdjustment() => _document?.CurrentLayer?.FiltersGroup?.GetIsAnyFilterChanged() == true;

        public bool CanSyncAdjustment() => false;

        public bool CanPasteAdjustment() => _document != null && _copiedAdjustment != null;
    }
}
