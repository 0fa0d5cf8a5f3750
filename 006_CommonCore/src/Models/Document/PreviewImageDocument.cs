/*
 * A lightweight IImageDocument that holds an original image together with its processing manager,
 * cache manager and image storage. It also offers settable slots for managers and services, which
 * the constructor leaves null. The document is cleaned when the processing manager raises
 * AllProcessingsStopped and again when it is disposed; both paths run CleanDocument, which
 * disposes the processing manager and drops these references. It never reports unsaved changes and
 * keeps no save checkpoint.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using MiplWrapper;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Services;
using Common.Core.Processing;
using Common.Infrastructure.Extensions;

namespace Common.Core.Models.Document
{
    public class PreviewImageDocument : IImageDocument, IDisposable
    {
        #region IImageDocument properties

        /// <summary>
        /// Supplied by the creator and exposed only through CancellationToken; the document itself
        /// never cancels it.
        /// </summary>
        private CancellationToken _externalCancellationToken;
        public string ImagePath { get; private set; }
        public string Guid { get; private set; }
        public string Name { get; set; }
        public int LastSavedHistoryStep { get; set; }

        public HistoryManager HistoryManager { get; set; }
        public CloneAndStampManager CloneAndStampManager { get; set; }
        public EraseManager EraseManager { get; set; }
        public PresetsManager PresetsManager { get; set; }

        public IWorkspacesManager WorkspacesManager { get; set; }
        public PresetsStorage PresetsStorage { get; set; }
        public INumberGeneratorService NumberGeneratorService { get; }
        public IDocumentInfo DocumentInfo { get; set; }
        public IImageStorage ImageStorage { get; private set; }

        public ISerializeSpecific SerializeSpecific { get; set; }
        public FiltersService FiltersService { get; set; }
        public PresetsService PresetsService { get; set; }

        public ILayersService LayersService { get; set; }
        public IMasksService MasksService { get; set; }
        public IFlipRotateImageService FlipRotateImageService { get; set; }
        public CloneAndStampService CloneAndStampService { get; set; }
        public EraseService EraseService { get; set; }
        public CropService CropService { get; set; }
        public PickerService PickerService { get; set; }

        public ILayersManager LayersManager { get; set; }
        public CropManager CropManager { get; set; }
        public IExportManager ExportManager { get; set; }
        public MaskManager MaskManager { get; set; }
        public PickerManager PickerManager { get; set; }
        public History.IHistoryService HistoryService { get; set; }
        public ICacheManager CacheManager { get; set; }
        public FlipRotateImageManager FlipRotateImageManager { get; set; }
        public WorkspacesService WorkspacesService { get; set; }
        public CancellationToken CancellationToken => _externalCancellationToken;
        public IProcessingManager ProcessingManager { get; private set; }
        public ProcessingDocumentData ProcessingDocumentData { get; }

        public ILayer CurrentLayer { get; set; }
        public List<ILayer> Layers { get; set; }
        /// <summary>
        /// Returns the first layer, or null when the list is empty or Layers has been set to null.
        /// </summary>
        public ILayer BaseLayer => Layers?.FirstOrDefault();
        public ILayout CurrentLayout { get; set; }
        public IFilterDTO CurrentFilter { get; set; }

        #endregion

        #region Contructor

        public PreviewImageDocument(IMiplImage image, IProcessingManager processingManager,
            ICacheManager cacheManager, IImageStorage imageStorage, string guid, CancellationToken cancellationToken)
        {
            Original = image.OrThrowIfNull(nameof(image));
            ProcessingManager = processingManager.OrThrowIfNull(nameof(processingManager));
            CacheManager = cacheManager.OrThrowIfNull(nameof(cacheManager));
            ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            // Ties cleanup to the processing manager, so the document is emptied when all its
            // processings stop, even if Dispose is never called.
            ProcessingManager.AllProcessingsStopped += CleanDocument;
            _externalCancellationToken = cancellationToken;

            // Each preview document gets its own ID generator and processing data instead of
            // sharing them.
            NumberGeneratorService = new NumberGeneratorService();
            ProcessingDocumentData = new ProcessingDocumentData();
            Layers = new List<ILayer>();

            Guid = guid;
        }

        #endregion

        #region IImageDocument Methods
        public IMiplImage Original { get; private set; }

        public virtual void CleanDocument()
        {
            // The manager is disposed before its reference is cleared. Because the reference is
            // then null, a later call from Dispose or from the event skips disposal.
            ProcessingManager?.Dispose();
            ProcessingManager = null;
            ImageStorage = null;
            CacheManager = null;
            Original = null;
            // Layers may already be null, as the gallery preview sets it before this runs, or
            // after an earlier call.
            Layers?.Clear();
        }

        public bool GetUnsavedChangesPresent()
        {
            // A preview document never reports unsaved changes.
            return false;
        }

        public void SetSaveCheckPoint()
        {
            
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            CleanDocument();
        }
        #endregion
    }
}
