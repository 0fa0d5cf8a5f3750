/*
 * Builds a preview for batch processing. It loads a small thumbnail of one source image on a
 * worker thread, reports that image at once through the progress sink, then queues layer, develop,
 * preset and render operations on the given Processing. The three steps run as a ContinueWith
 * chain, so each one starts only after the previous one finishes. When the render completes,
 * PreviewRenderFinished reports the rendered bitmap through the same sink, so a listener receives
 * the raw thumbnail first and the processed image later.
 */
using static Common.Core.Containers.AppStorages;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Models.BatchProcessing.Base;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Models.BatchProcessing
{
    public class BatchProcessingPreviewModel : BatchProcessingBaseModel
    {
        private readonly IPreviewLoader _previewLoader;
        /// <summary>
        /// Receives both the unprocessed thumbnail and each finished render. It may be null, in
        /// which case RaiseUpdateImage skips its report.
        /// </summary>
        private IProgress<BitmapSource> _update;

        public BatchProcessingPreviewModel(IPreviewLoader previewLoader, IProgress<BitmapSource> update,
            IFiltersInfo filtersInfo, IEffectParameterFactory effectParameterFactory) : base(filtersInfo, effectParameterFactory)
        {
            _previewLoader = previewLoader.OrThrowIfNull(nameof(previewLoader));
            _update = update;
        }

        public Task ProcessAsync(IEnumerable<string> paths, Processing.Processing processing, IFiltersGroupDTO preset, Size previewSize, bool IsRaw)
        {
            // The returned task completes once the operations are queued, not when rendering ends;
            // the final image arrives later through PreviewRenderFinished.
            return LoadImage(paths, previewSize)
                           .ContinueWith(RaiseUpdateImage)
                           .ContinueWith(task => ProcessImage(task, processing, preset));
        }

        private Task<IMiplImage> LoadImage(IEnumerable<string> paths, Size size)
        {
            return Task.Factory.StartNew(() =>
            {
                // With develop-on-load enabled and more than one bracketed path, the middle
                // exposure is previewed. Otherwise the first path is used, which throws on an
                // empty sequence.
                var path = AppSettings.IsRawDevelopApplyInLoadImage && paths.Count() > 1 ? GetMiddleBracketPath(paths) : paths.First();
                var openFlag = ImageOpenFlagWrapper.HighOpenPriority | ImageOpenFlagWrapper.AutoRotate | ImageOpenFlagWrapper.SupportLayersAndPages | ImageOpenFlagWrapper.TryReadRasterOnly
                    | ImageOpenFlagWrapper.RandomAccess;
                openFlag |= AppSettings.IsRawDevelopApplyInLoadImage ? ImageOpenFlagWrapper.ApplyDevelopSettings : ImageOpenFlagWrapper.None;

                return _previewLoader.OpenThumbnail(path, size, openFlag).GetData();

            });
        }

        private string GetMiddleBracketPath(IEnumerable<string> paths)
        {
            var bracketList = HdrWrapper.SortPathsByEV(paths.ToList());
            // Picks the middle index in the EV-sorted list: 3 paths give (3-1)/2 = 1, 4 paths also
            // give 1, and 5 paths give 2.
            return bracketList[(bracketList.Count - 1) / 2].Key;
        }

        private IMiplImage RaiseUpdateImage(Task<IMiplImage> task)
        {
            // Reading Result rethrows a load failure wrapped in an AggregateException, so this
            // step and the next one see the failed load.
            var resultBitmap = task.Result.GetImage();
            _update?.Report(resultBitmap.GetData());
            return task.Result;
        }       

        private void ProcessImage(Task<IMiplImage> task, Processing.Processing processing, IFiltersGroupDTO preset)
        {
            uint layerIndex = _numberGenerator.GetNextID();
            try
            {
                // The handler is attached before the render operation is queued below.
                processing.RenderFinished += PreviewRenderFinished;
                processing.EnqueueOperationAsync(new AddImageLayerOperation(task.Result, layerIndex));
                if (preset != null)
                {
                    SetLayerProperties(processing, layerIndex);
                    AddDevelopLayer(processing, task.Result, preset, layerIndex);
                    AddPresetToPrecessing(processing, preset, task.Result, layerIndex);
                    SetPresetAmount(processing, preset.Amount, layerIndex);
                }
                // Renders at the loaded thumbnail's own size, which is passed as both the source
                // and the target size. A failure in any step is only logged, so the task returned
                // by ProcessAsync still completes normally.
                AddRenderOperation(processing, task.Result.GetSize(), task.Result.GetSize());
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        public void PreviewRenderFinished(Core.Interfaces.IRenderResult renderResult)
        {
            var bitmap = renderResult.ImageCurrent.Image;
            _update.Report(bitmap);
        }
    }
}
