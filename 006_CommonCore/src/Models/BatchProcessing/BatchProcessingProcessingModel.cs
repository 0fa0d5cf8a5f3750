/*
 * Runs one batch item to completion. It loads the source image, either by merging the bracketed
 * paths into an HDR image or by opening the first path. It then queues a layer with develop,
 * preset and sharpen steps on the Processing, followed by an export sized to the requested output.
 * Process blocks on ResetEvent after queuing the export, and MainProcessingFinished, given to the
 * export as its callback, raises the progress count and sets _manualReset. Cancellation is checked
 * between steps, and any failure, including an access violation, leaves Process as an
 * OperationCanceledException, so callers see errors and cancellation alike.
 */
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.MiplModels;
using Common.Core.Models.BatchProcessing.Base;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Files.Export;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;

namespace Common.Core.Models.BatchProcessing
{
    public class BatchProcessingProcessingModel : BatchProcessingBaseModel
    {
        private readonly IImageReaderWrapper _imageReader;
        private readonly IResultFactory _factory;
        private readonly IConvertImageHelper _helper;
        private readonly IExifLoader _exifLoader;
        private readonly IProgress<int> _update;
        /// <summary>
        /// Counts finished exports for this model instance. It starts at 0 and is reported after
        /// each increment, so the first finished item reports 1.
        /// </summary>
        private int _progress;

        private readonly BatchSettingsHelper _batchSettingsHelper;

        public BatchProcessingProcessingModel(IImageReaderWrapper imageReader, IResultFactory factory,
            IConvertImageHelper helper, IExifLoader exifLoader, IProgress<int> update,
            IFiltersInfo filtersInfo, IEffectParameterFactory effectParameterFactory) : base(filtersInfo,
            effectParameterFactory)
        {
            _imageReader = imageReader.OrThrowIfNull(nameof(imageReader));
            _factory = factory.OrThrowIfNull(nameof(factory));
            _helper = helper.OrThrowIfNull(nameof(helper));
            _exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));
            _update = update;
            _progress = 0;
            _batchSettingsHelper = new BatchSettingsHelper();
        }

        /// <summary>
        /// This attribute lets the catch blocks below receive corrupted-state exceptions such as
        /// AccessViolationException on .NET Framework; without it, those exceptions would bypass
        /// the catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public void Process(IEnumerable<string> paths, Processing.Processing processing, IFiltersGroupDTO preset,
            ExportParameters parameters, bool isRaw, BatchHDRSettings settings, CancellationToken exit)
        {
            try
            {
                exit.ThrowIfCancellationRequested();
                uint layerIndex = _numberGenerator.GetNextID();

                IMiplImage image = LoadImage(paths, isRaw, settings, exit);

                exit.ThrowIfCancellationRequested();
                // A null image ends the item by returning before ResetEvent.Wait, so no export is
                // queued and the progress count is not raised.
                if (image == null)
                    return;

                processing.EnqueueOperation(new AddImageLayerOperation(image, layerIndex));
                exit.ThrowIfCancellationRequested();

                SetLayerProperties(processing, layerIndex);
                exit.ThrowIfCancellationRequested();

                if (preset != null)
                {
                    AddDevelopLayer(processing, image, preset, layerIndex);
                    AddPresetToPrecessing(processing, preset, image, layerIndex);
                    SetPresetAmount(processing, preset.Amount, layerIndex);
                }
                else if (ApplicationHelper.IsSydalin)
                {
                    AddDevelopLayer(processing, image, preset, layerIndex);
                }

                exit.ThrowIfCancellationRequested();
                // Queued after the develop and preset operations, using the export parameters'
                // sharpen type and the raw flag.
                AddSharpenFilter(processing, image, parameters.SharpenType, isRaw, layerIndex);
                exit.ThrowIfCancellationRequested();

                Size originalSize = image.GetSize();
                Size requestedSize = new Size(parameters.Width, parameters.Height);
                exit.ThrowIfCancellationRequested();
                // Render settings come from the loaded image size and the requested width and
                // height, with a default FlipRotateInfo.
                ImageProcessorSettingsWrapper imageProcessorSettings = _batchSettingsHelper
                    .CreateRenderSetting(new FlipRotateInfo(), originalSize, requestedSize)
                    .ImageProcessorSettings;
                exit.ThrowIfCancellationRequested();

                // MainProcessingFinished is passed as the export operation's callback; it is the
                // code in this class that sets _manualReset.
                processing.EnqueueOperation(new ExportImageOperation(parameters.CreateMiplExportParameters(null),
                    imageProcessorSettings,
                    MainProcessingFinished));
            }
            catch (AccessViolationException)
            {
                throw new OperationCanceledException();
            }
            catch
            {
                // Any other failure, including a cancellation thrown by the checks above, is
                // rethrown as a new OperationCanceledException, so the original exception and its
                // stack are not passed on.
                throw new OperationCanceledException();
            }

            // Reached only when an export was queued. It blocks the calling thread on ResetEvent
            // with no timeout or token, so cancelling exit does not end this wait.
            ResetEvent.Wait();
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private IMiplImage LoadImage(IEnumerable<string> paths, bool isRaw, BatchHDRSettings settings,
            CancellationToken exit)
        {
            try
            {
                IMiplImage image;
                if (AppSettings.IsRawDevelopApplyInLoadImage)
                {
                    var hdrWrapper = new HdrWrapper(_factory, _helper, _exifLoader);
                    HDRSettingWrapper hdrSettings = (HDRSettingWrapper)settings;
                    // Denoise applies only to raw input, and ghost reduction needs either raw
                    // input or more than one bracket.
                    hdrSettings.Denoise = isRaw && settings.IsDenoiseEnabled;
                    hdrSettings.Deghost = settings.IsGhostReduction && (isRaw || paths.Count() > 1);
                    if (hdrSettings.Deghost)
                    {
                        // Reference index: 0 for one image or the darkest, Count-1 for the
                        // brightest, otherwise Count/2. For example, 3 paths give 1 and 5 paths
                        // give 2.
                        hdrSettings.DeghostReferenceImageIndex =
                            paths.Count() == 1 || settings.EVReference == EVReference.Darkest
                                ? 0
                                : settings.EVReference == EVReference.Brightest
                                    ? paths.Count() - 1
                                    : paths.Count() / 2;
                    }
                    // Single-image HDR stays on only when the setting requests it and there is
                    // exactly one path.
                    hdrSettings.SingleImageHDR = paths.Count() == 1 && hdrSettings.SingleImageHDR;
                    exit.ThrowIfCancellationRequested();

                    // Paths are handed to MakeHDR in EV-sorted order, so the deghost reference
                    // index chosen above counts positions in this order.
                    string[] sortedPaths = HdrWrapper.SortPathsByEV(paths.ToList())
                        .Select(p => p.Key)
                        .ToArray();
                    exit.ThrowIfCancellationRequested();

                    hdrSettings.fullOpen = true;
                    hdrWrapper.MakeHDR(sortedPaths, hdrSettings);
                    image = hdrWrapper.MiplImage;
                }
                else
                {
                    ImageOpenFlagWrapper openFlag = ImageOpenFlagWrapper.HighOpenPriority |
                                                    ImageOpenFlagWrapper.AutoRotate |
                                                    ImageOpenFlagWrapper.SupportLayersAndPages |
                                                    ImageOpenFlagWrapper.TryReadRasterOnly |
                                                    ImageOpenFlagWrapper.RandomAccess;

                    openFlag |= AppSettings.IsRawDevelopApplyInLoadImage
                        ? ImageOpenFlagWrapper.ApplyDevelopSettings
                        : ImageOpenFlagWrapper.None;
                    // A null result from GetData leaves the image null, which Process treats as
                    // nothing to export.
                    image = _imageReader.OpenImage(paths.First(), openFlag).GetData()?.Image;
                }
                return image;
            }
            catch (AccessViolationException)
            {
                throw new OperationCanceledException();
            }
            catch
            {
                throw new OperationCanceledException();
            }
        }

        private void MainProcessingFinished()
        {
            // The pre-increment makes the reported value the number of completed exports,
            // including this one.
            _update.Report(++_progress);
            _manualReset.Set();
        }
    }
}
