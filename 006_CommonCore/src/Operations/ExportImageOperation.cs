/*
 * Runs an image export on the processing manager with stored export parameters and processor
 * settings, then invokes an optional callback.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Operations
{
    internal class ExportImageOperation : ProcessingOperation
    {
        MiplExportParameters _parameters;
        ImageProcessorSettingsWrapper _imageProcessorSettings;
        /// <summary>
        /// Optional; a null callback is skipped.
        /// </summary>
        Action _callback;

        public ExportImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, Action callback)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.ExportImage(_parameters, _imageProcessorSettings);
            }
            
            // The callback runs even when the manager is null and the export was skipped, but not
            // if ExportImage throws.
            _callback?.Invoke();
        }
    }
}
