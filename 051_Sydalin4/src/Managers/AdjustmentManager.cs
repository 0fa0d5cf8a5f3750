using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Prism.Events;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Storages;
using Unity;
using static Common.Core.Events.DocumentEvents;

namespace Sydalin4.Managers
{
    /// <summary>
    /// Copy, paste, reset, flip and rotate of the adjustments of the image open in the editor, the
    /// selected image, and sync of them onto the other images chosen in the gallery.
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

        /// <summary>
        /// The open image's adjustments, taken as copy takes them, are put on each other image chosen
        /// in the gallery as paste puts them, in a document of that image beside the editor's, which
        /// is saved with them as a project beside its image, as the save step saves an image's
        /// document. Those documents' history steps are announced as any document's are, so the open
        /// document's are announced again at the end if it is still open.
        /// </summary>
        public Task SyncAdjustmentsAsync(CancellationToken token)
        {
            if (!CanSyncAdjustment())
            {
                return Task.CompletedTask;
            }

            var openDocument = _document;
            var adjustment = openDocument.CurrentLayer?.FiltersGroup?.Clone();
            var paths = GetOtherChosenImages();
            var openManager = IOContainer.Instance.Resolve<SydalinOpenManager>();
            var documentManager = IOContainer.Instance.Resolve<IDocumentManager>();
            // Off the UI thread, as a look is applied.
            return Task.Run(async () =>
            {
                foreach (var path in paths)
                {
                    token.ThrowIfCancellationRequested();
                    var document = await openManager.LoadImageDocumentAsync(path).ConfigureAwait(false);
                    if (document != null)
                    {
                        _presetsService.SetPreset(document, _layersManager, adjustment?.Clone(), document.HistoryService,
                                                  TranslatorExtension.Translate("Sync Adjustments"));
                        documentManager.SaveDocument(GetProjectPath(path), document);
                        document.CleanDocument();
                    }
                }

                var history = openDocument.HistoryService;
                if (_document == openDocument)
                {
                    openDocument.HistoryManager.HistoryStepsChanged(history.GetHistoryList(), history.CurrentHistoryStep?.Guid);
                }
            }, token);
        }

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

        public bool CanSyncAdjustment() => GetOtherChosenImages().Count > 0;

        public bool CanPasteAdjustment() => _document != null && _copiedAdjustment != null;

        /// <summary>
        /// The images chosen in the gallery whose project is not the open document's (the project
        /// it was opened from, else the one beside its image); none while no image is open.
        /// </summary>
        private List<string> GetOtherChosenImages()
        {
            var document = _document;
            if (document == null)
            {
                return new List<string>();
            }

            var openProject = DocumentFilesManager.GetProjectPath(document);
            return IOContainer.Instance.Resolve<DAMStorage>().SelectedModels.Select(x => x.FilePath)
                              .Where(path => !string.Equals(GetProjectPath(path), openProject, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private static string GetProjectPath(string imagePath) => Path.ChangeExtension(imagePath, OpenImagesModel.ProjectExtension);
    }
}
