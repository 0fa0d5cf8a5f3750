/*
 * Exports the current image, or an explicit list of layers, on a temporary copy of the main
 * processing while the calling thread blocks. ExportImage stores its arguments in fields, resets
 * the event and queues a PauseOperation on the main queue. That callback copies the main
 * processing, adds a sharpening filter built from effectsForSharpen to the given layer, and queues
 * the export on the copy. When the export operation reports completion, OnExportProsessingFinished
 * raises ExportProsessingFinished, clears the per-export fields, unregisters the copy and releases
 * the waiting caller.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Managers.ManagersExtra;
using Common.Core.Models.Export;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Common.Core.Managers
{
    public class ExportManager : IExportManager
    {
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;

        private ManualResetEventSlim _resetRenderImage;
        private IProcessing _copyProcessing;
        private IProcessingSettings _processingSettings;

        private ExportSettingsHelper _exportSettingsHelper;
        private Size _resultSize;
        private ILayer _layer;
        private IFilterDTO _sharpeningFilterOnExport;
        private ExportExtraFilterModel _exportExtraFilterModel;
        private MiplExportParameters _parameters;
        private List<ILayer> _layers;
        /// <summary>
        /// Filter name passed to CreateFilter to build the sharpening applied during export.
        /// </summary>
        private const string SHARPENING = "MicroSharpnessAdjustmentLayer";

        public event Action ExportProsessingFinished;

        public ExportManager(IProcessingManager processingManager,
            IImageStorage imageStorage, IProcessingSettings processingSettings,
            INumberGeneratorService numberGenerator, IFiltersInfo filtersInfo, IEffectParameterFactory effectParameterFactory)
        {
            _processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
            _processingManager = processingManager.OrThrowIfNull(nameof(processingManager));
            _imageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            _exportExtraFilterModel = new ExportExtraFilterModel(numberGenerator, filtersInfo, effectParameterFactory);
            Init();
        }

        public void ExportImage(MiplExportParameters parameters, Size size, ILayer layer, List<KeyValuePair<string, double>> effectsForSharpen)
        {
            _resultSize = size;
            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);
            _layer = layer;
            _parameters = parameters;
            // The event is reset before queuing, so a Set left over from an earlier export cannot
            // release this Wait early.
            _resetRenderImage.Reset();

            var exportOperation = new PauseOperation<bool>(ExportProcessing);
            _processingManager.EnqueueOperationMainAsync(exportOperation);
            // Wait has no timeout, so the call returns only after OnExportProsessingFinished sets
            // the event.
            _resetRenderImage.Wait();
        }

        public void ExportImage(MiplExportParameters parameters, Size size, List<ILayer> layers, ILayer layer, List<KeyValuePair<string, double>> effectsForSharpen)
        {
            _resultSize = size;
            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);
            _layer = layer;
            _layers = layers;
            _parameters = parameters;
            _resetRenderImage.Reset();

            // Same flow as the single-layer overload, except that the queued callback also passes
            // the stored _layers list to the export operation.
            var exportOperation = new PauseOperation<bool>(ExportLayeredProcessing);
            _processingManager.EnqueueOperationMainAsync(exportOperation);
            _resetRenderImage.Wait();
        }


        private void Init()
        {
            _resetRenderImage = new ManualResetEventSlim();
            _exportSettingsHelper = new ExportSettingsHelper();
        }

        private void CleanCopyProcessing()
        {
            _processingManager.UnregisterProcessing(_copyProcessing);
            _copyProcessing = null;
        }

        private bool ExportLayeredProcessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain, ProcessingTypeEnum.Export, this._processingSettings);

            // _layer must not be null here, because its ID is read; the filter is added to the
            // copy processing.
            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer, _sharpeningFilterOnExport, _layer.ID);

            var exportOperation = new ExportLayeredImageOperation(_parameters, _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize).ImageProcessorSettings, _layers, OnExportProsessingFinished);

            _copyProcessing.EnqueueOperation(exportOperation);
            return true;
        }

        private bool ExportProcessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain, ProcessingTypeEnum.Export, this._processingSettings);
            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer, _sharpeningFilterOnExport, _layer.ID);

            var renderSetting = _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize);
            var exportOperation = new ExportImageOperation(_parameters, renderSetting.ImageProcessorSettings, OnExportProsessingFinished);
            _copyProcessing.EnqueueOperation(exportOperation);
            return true;
        }

        /// <summary>
        /// Runs as the export operation's completion callback. The event is set last, so by the
        /// time ExportImage returns, the copy has already been unregistered.
        /// </summary>
        private void OnExportProsessingFinished()
        {
            ExportProsessingFinished?.Invoke();
            _parameters = null;
            _layer = null;
            CleanCopyProcessing();
            _resetRenderImage.Set();
        }

    }
}
