/*
 * Applies filter presets to a document's current layer and builds preview images and preview
 * document copies. Previews go through a private SimpleLayersManager built from the injected
 * dependencies. Applying a preset goes through the injected layers manager and then adds a history
 * step.
 */
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Special;
using Common.Core.Models.Presets;
using DataModels = Common.Core.DataModels;
using Common.Core.Models.Presets.Models.SizeModels;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Native.Models;
using Prism.Events;
using Unity;

namespace Common.Core.Services
{
    public class TemplateService : ITemplateService
    {
        readonly ImageSizeCalculator _imageSizeCalculator;
        readonly IEventAggregator _eventAggregator;
        readonly ITaskManager _taskManager;
        readonly IFiltersGroupFactory _filtersGroupFactory;
        readonly SimpleLayersManager _simpleLayersManager;
        readonly ILayersManager _layersManager;
        readonly IPresetProcessingModel _presetProcessingModel;
        [InjectionConstructor]
        public TemplateService(IFiltersInfo filterInfo, IFiltersGroupFactory filtersGroupFactory, ITaskManager taskManager,
            IPresetProcessingModel presetProcessingModel, ILayersManager layersManager,
            ImageSizeCalculator imageSizeCalculator, ILayersProcessing layersProcessing, IEventAggregator eventAggregator)
        {
            _imageSizeCalculator = imageSizeCalculator;
            _taskManager = taskManager;
            _eventAggregator = eventAggregator;
            _filtersGroupFactory = filtersGroupFactory.OrThrowIfNull(nameof(filtersGroupFactory));
            _layersManager = layersManager;
            // Built here rather than injected, so preview processing uses a separate instance from
            // the one that applies presets.
            _simpleLayersManager = new SimpleLayersManager(filterInfo, filtersGroupFactory, imageSizeCalculator, layersProcessing);
            _presetProcessingModel = presetProcessingModel;
        }

        /// <summary>
        /// A new PresetProcessingData is made for each call, bound to the given document and the
        /// simple layers manager.
        /// </summary>
        public async Task<DataModels.PresetUpdateResult> GetPreviewImageAsync(DataModels.PresetUpdateDTO updateDTO, IImageDocument document)
        {
            return await new PresetProcessingData(_simpleLayersManager)
            {
                Document = document
            }.GetPreviewAsync(_presetProcessingModel, updateDTO).FreeContext();
        }

        /// <summary>
        /// The clone runs with CancellationToken.None, so it cannot be cancelled. The size model is
        /// not passed to the clone.
        /// </summary>
        public Task<IImageDocument> CreateDocumetCopyAsync(IImageDocument original, IPreviewPresetSizeModel sizeModel)
        {
            var model = new CreatePresetDocumentForPreviewModel(_imageSizeCalculator);
            return model.CloneDocumentAsync(original, _eventAggregator, _filtersGroupFactory, CancellationToken.None);
        }

        /// <summary>
        /// Set template
        /// </summary>
        /// <param name="document">Document</param>
        /// <param name="presetData">Data</param>
        /// <param name="historyDescription">History item description</param>
        /// <param name="token">Cancellation token</param>
        public async Task<bool> SetTemplateAsync(IImageDocument document, IFiltersGroupDTO presetData, string historyDescription, CancellationToken token)
        {
            // Returns false without changes when there is no processing manager or current layer,
            // or when the preset is already applied.
            var layer = document?.CurrentLayer;
            if (document?.ProcessingManager == null || layer == null)
            {
                return false;
            }

            if (CheckIsPresetAlreadySet(presetData, layer))
            {
                return false;
            }

            // The update runs before the null check on presetData below, so a null preset still
            // reaches UpdateFilterGroupAsync but returns false.
            await _layersManager.UpdateFilterGroupAsync(document, document.CurrentLayer.ID, presetData, token).FreeContext();

            if (presetData == null)
            {
                return false;
            }

            // Cancellation after the update throws instead of returning false, so no history step
            // is added.
            token.ThrowIfCancellationRequested();
            // The history step is started but not awaited, so true comes back as soon as it has
            // been started.
            document.HistoryService?.AddStepAsync(historyDescription, token);
            return true;
        }

        /// <summary>
        /// Example: a preset whose Uuid equals the layer group's Uuid, on a layer with
        /// IsPresetChanged false, counts as already set. A null preset never does.
        /// </summary>
        static bool CheckIsPresetAlreadySet(IFiltersGroupDTO presetData, ILayer layer)
        {
            return presetData != null
                   && layer.FiltersGroup.Uuid == presetData.Uuid
                   && !layer.IsPresetChanged;
        }
    }
}
