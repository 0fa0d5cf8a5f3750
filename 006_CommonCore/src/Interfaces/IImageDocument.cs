/*
 * Declares an open image document: its path, name and identity, the managers and services attached
 * to it, and its layer stack. Most members are settable, so whatever builds a document fills them
 * in. ImagePath, Guid, NumberGeneratorService, ImageStorage, CancellationToken, ProcessingManager,
 * ProcessingDocumentData, BaseLayer and Original are read-only. Most methods of the layer, flip
 * and rotate contracts in this folder take an IImageDocument as their first argument and reach its
 * state through it.
 */
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Processing;
using Common.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using MiplWrapper;
using Common.Infrastructure.Enums;
using Common.Core.Interfaces.Filters;


namespace Common.Core.Interfaces
{
    public interface IImageDocument
    {
        string ImagePath { get; }
        string Name { get; set; }
        int LastSavedHistoryStep { get; set; }
        string Guid { get; }      
        HistoryManager HistoryManager { get; set; }
        CloneAndStampManager CloneAndStampManager { get; set; }
        EraseManager EraseManager { get; set; }
        IWorkspacesManager WorkspacesManager { get; set; }
        INumberGeneratorService NumberGeneratorService { get; }
        IDocumentInfo DocumentInfo { get; set; }
        IImageStorage ImageStorage { get; }
        ISerializeSpecific SerializeSpecific { get; set; }
        FiltersService FiltersService { get; set; }
        ILayersService LayersService { get; set; }
        IMasksService MasksService { get; set; }
        IFlipRotateImageService FlipRotateImageService { get; set; }
        CloneAndStampService CloneAndStampService { get; set; }
        EraseService EraseService { get; set; }
        CropService CropService { get; set; }
        PickerService PickerService { get; set; }
        ILayersManager LayersManager { get; set; }
        CropManager CropManager { get; set; }
        IExportManager ExportManager { get; set; }
        MaskManager MaskManager { get; set; }
        PickerManager PickerManager { get; set; }
        IHistoryService HistoryService { get; set; }
        ICacheManager CacheManager { get; set; }
        FlipRotateImageManager FlipRotateImageManager { get; set; }
        WorkspacesService WorkspacesService { get; set; }
        bool GetUnsavedChangesPresent();

        void CleanDocument();

        void SetSaveCheckPoint();

        /// <summary>
        /// The document exposes one read-only token, while many ILayersManager and ILayersService
        /// methods also take a token of their own as a parameter.
        /// </summary>
        CancellationToken CancellationToken { get; }
        IProcessingManager ProcessingManager { get; }
        ProcessingDocumentData ProcessingDocumentData { get; }
        /// <summary>
        /// CurrentLayer and CurrentLayout are separate because ILayer extends ILayout, so
        /// CurrentLayout can hold either a layer or another kind of layout.
        /// </summary>
        ILayer CurrentLayer { get; set; }
        /// <summary>
        /// Layers is a settable List, so any holder of the document can replace the list instance
        /// or edit its contents in place.
        /// </summary>
        List<ILayer> Layers { get; set; }
        ILayout CurrentLayout { get; set; }
        /// <summary>
        /// The bottom layer, the one holding the loaded image.
        /// </summary>
        ILayer BaseLayer { get; }
        IFilterDTO CurrentFilter { get; set; }
        IMiplImage Original { get; }
    }
}
