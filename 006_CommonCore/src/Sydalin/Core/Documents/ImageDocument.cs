/*
 * Holds one editor document's layers, original image and the managers and services set on it after
 * construction. The constructor stores the processing manager, cache manager and image storage.
 * CleanDocument disposes the processing and cache managers and drops the storage and images; it
 * runs from Dispose and when the processing manager raises AllProcessingsStopped. Unsaved-change
 * tracking compares LastSavedHistoryStep, written by SetSaveCheckPoint, with the history service's
 * checkpoints, so both give defaults until HistoryService is set.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using MiplWrapper;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Core.Processing;
using Common.Infrastructure.Extensions;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// The document edited in the editor: its layers, history and the managers and services that
    /// act on it. Changes count as unsaved while the current history step differs from the one
    /// marked at the last save.
    /// </summary>
    public class ImageDocument : ISydalinImageDocument, IDisposable
    {
        public string ImagePath { get; set; }
        public string Guid { get; }
        public string Name { get; set; }
        /// <summary>
        /// Index of the history step that was current at the last SetSaveCheckPoint; 0 until then,
        /// or when no history service existed at that call.
        /// </summary>
        public int LastSavedHistoryStep { get; set; }

        public HistoryManager HistoryManager { get; set; }
        public CloneAndStampManager CloneAndStampManager { get; set; }
        public EraseManager EraseManager { get; set; }
        public IWorkspacesManager WorkspacesManager { get; set; }
        public INumberGeneratorService NumberGeneratorService { get; }
        public IDocumentInfo DocumentInfo { get; set; }
        public IImageStorage ImageStorage { get; private set; }
        public ISerializeSpecific SerializeSpecific { get; set; }
        public FiltersService FiltersService { get; set; }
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
        public IHistoryService HistoryService { get; set; }
        public ICacheManager CacheManager { get; set; }
        public FlipRotateImageManager FlipRotateImageManager { get; set; }
        public WorkspacesService WorkspacesService { get; set; }
        public CancellationToken CancellationToken { get; }
        public IProcessingManager ProcessingManager { get; private set; }
        public ProcessingDocumentData ProcessingDocumentData { get; }
        public ILayer CurrentLayer { get; set; }
        public List<ILayer> Layers { get; set; }
        /// <summary>
        /// Null when Layers is null or empty; otherwise the layer at index 0.
        /// </summary>
        public ILayer BaseLayer => Layers?.FirstOrDefault();
        public ILayout CurrentLayout { get; set; }
        public IFilterDTO CurrentFilter { get; set; }
        public IMiplImage Original { get; private set; }

        public ImageDocument(IProcessingManager processingManager, ICacheManager cacheManager, IImageStorage imageStorage,
            string guid, CancellationToken cancellationToken)
        {
            // Each of the three owned objects goes through OrThrowIfNull before anything is
            // subscribed.
            ProcessingManager = processingManager.OrThrowIfNull(nameof(processingManager));
            CacheManager = cacheManager.OrThrowIfNull(nameof(cacheManager));
            ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            // Once the processing manager reports that all processings have stopped, the document
            // releases its processing, cache and images.
            ProcessingManager.AllProcessingsStopped += CleanDocument;
            CancellationToken = cancellationToken;

            NumberGeneratorService = new NumberGeneratorService();
            ProcessingDocumentData = new ProcessingDocumentData();
            Layers = new List<ILayer>();
            Guid = guid;
            // The serializer keeps this document and reads its Original and CacheManager when a
            // save runs, not now.
            SerializeSpecific = new SydalinSerializeSpecific(this);
        }

        public void InitOriginal(IMiplImage image)
        {
            Original = image.OrThrowIfNull(nameof(image));
        }

        public bool GetUnsavedChangesPresent()
        {
            // A document without a history service reports no unsaved changes. Otherwise, after a
            // save at step 3, changes count as unsaved unless the history service still treats
            // step 3 as a checkpoint.
            return HistoryService != null && !HistoryService.IsCheckPoint(LastSavedHistoryStep);
        }

        public void SetSaveCheckPoint()
        {
            LastSavedHistoryStep = HistoryService?.GetIndexOfCurrentHistoryStep() ?? 0;
        }

        /// <summary>
        /// Releases the processing and the cache folder of the document; a second call does
        /// nothing.
        /// </summary>
        public virtual void CleanDocument()
        {
            // Each owned object is disposed and then set to null, so a repeat call from Dispose or
            // the event skips disposal; Layers is emptied, not replaced.
            ProcessingManager?.Dispose();
            ProcessingManager = null;
            CacheManager?.Dispose();
            CacheManager = null;
            ImageStorage = null;
            Original = null;
            Layers.Clear();
        }

        public void Dispose()
        {
            // Disposal and event-driven cleanup share one path.
            CleanDocument();
        }
    }
}
