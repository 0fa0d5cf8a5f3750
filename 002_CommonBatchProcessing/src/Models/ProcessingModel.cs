/*
 * Runs a batch export on a worker thread. Brackets are taken from a queue, and each one is sized,
 * named and checked against existing files. It is then handed to BatchProcessingProcessingModel
 * with the current preset and settings, and EXIF data is copied onto the output afterwards. An
 * overwrite answer flagged ApplyToAll is carried to later files, and the naming counter advances
 * once per exported bracket. Two tokens, cancel and exit, can stop the run; either way the
 * brackets still queued are returned.
 */
using Common.BatchProcessing.Enums;
using Common.BatchProcessing.Helpers;
using Common.BatchProcessing.DataModels;
using Common.BatchProcessing.Models.Base;
using Common.BatchProcessing.ViewModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Common.Core.Models.BatchProcessing;
using Common.Core.Models.Export;
using Common.Core.Processing;
using Common.Files.Export;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Models;
using Common.Infrastructure.Enums.Dialogs;
using Common.OverwriteDialog;
using Common.Web.Helpers;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading.Tasks;
using System.Threading;
using static Common.Core.Containers.AppStorages;
using Common.Infrastructure.Extensions;

namespace Common.BatchProcessing.Models
{
    public class ProcessingModel : BatchBaseModel
    {
        /// <summary>
        /// Built in the constructor from the injected services; its ResetEvent is cleared before
        /// each bracket is processed.
        /// </summary>
        private readonly BatchProcessingProcessingModel _processingModel;
        private readonly ExifToolWrapper _exifToolWrapper;
        /// <summary>
        /// Shows the overwrite prompt with the application icon.
        /// </summary>
        private readonly FileOverwriteDialog _overwriteDialogHelper;

        public ProcessingModel(
            IImageReaderWrapper imageReader,
            IResultFactory factory,
            IConvertImageHelper helper,
            IExifLoader exifLoader,
            BatchData data,
            IProgress<int> updateProgress,
            IFiltersInfo filtersInfo,
            IEffectParameterFactory effectParameterFactory)
            : base(data)
        {
            _processingModel = new BatchProcessingProcessingModel(imageReader, factory, helper, exifLoader, updateProgress, filtersInfo, effectParameterFactory);
            _exifToolWrapper = new ExifToolWrapper();
            _overwriteDialogHelper = new FileOverwriteDialog(AppSettings.AppIconUri);
        }

        /// <summary>
        /// On .NET Framework this attribute lets the AccessViolationException handler below receive
        /// that exception, which the runtime otherwise does not deliver to catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public Task<IEnumerable<BracketViewModel>> Process(Size previewSize, CancellationToken cancel, CancellationToken exit)
        {
            // Because cancel is passed to Task.Run, a token already signaled before start leaves
            // the task canceled without running the loop. Once it is running, cancellation
            // exceptions are caught inside, so the task completes normally with the remaining
            // brackets.
            return Task.Run(() =>
            {
                // A copy of the brackets taken at start; whatever is still in it when the loop
                // ends is the result.
                var queue = new Queue<BracketViewModel>(_data.Brackets.ToList());

                try
                {
                    // Starting from OverwriteForAll when the setting asks for it means the dialog
                    // is never shown in this run.
                    FileOverwriteEnum overwritePermission = _data.Settings.NamingSettings.IsOverwriteWithoutWarning
                                                                ? FileOverwriteEnum.OverwriteForAll
                                                                : FileOverwriteEnum.None;

                    do
                    {
                        exit.ThrowIfCancellationRequested();
                        cancel.ThrowIfCancellationRequested();

                        // The bracket leaves the queue here, so a bracket interrupted mid-export
                        // is not part of the returned set.
                        var bracket = queue.Dequeue();
                        // The first image supplies the size, the source name and the RAW flag for
                        // the whole bracket.
                        var image = bracket.Images.FirstOrDefault();

                        if (image == null)
                        {
                            continue;
                        }

                        exit.ThrowIfCancellationRequested();

                        // A bracket whose images are still loading goes to the back of the queue,
                        // and the loop keeps cycling until they finish.
                        if (bracket.Images.Any(i => !i.IsLoaded))
                        {
                            queue.Enqueue(bracket);

                            continue;
                        }

                        // An image whose load failed is dropped with its bracket, as the load step
                        // drops its preview; requeued, it would never load.
                        if (bracket.Images.Any(i => i.Image == null))
                        {
                            continue;
                        }

                        exit.ThrowIfCancellationRequested();

                        var resize = _data.Settings.ResizeSettings;
                        // The output size comes from the first image's size and the resize
                        // settings.
                        var size = Common.Infrastructure.DataModels.Export.Models.ImageResizer.Resize(resize.ResizeType, image.Size, resize.Width, resize.Height, resize.IsSuppressEnlarge);

                        exit.ThrowIfCancellationRequested();

                        var exportParameters = GetExportParameters(size);
                        // Kept as the source path so it can be compared with the export path
                        // further down.
                        exportParameters.FilePathOriginalMiddle = image.FullName;

                        var fileName = Path.GetFileNameWithoutExtension(image.FullName);
                        // Full target path built from the naming mask for this source name and the
                        // export format.
                        var path = _data.Settings.NamingSettings.GetMaskedFullName(fileName, exportParameters.FileFormat);

                        exit.ThrowIfCancellationRequested();

                        // The dialog appears only when the target exists, no CancelAll flag is
                        // held and no ApplyToAll answer is remembered; a remembered answer is
                        // reused without asking.
                        if (File.Exists(path) && (overwritePermission & FileOverwriteEnum.CancelAll) == 0)
                        {
                            FileOverwriteEnum check = (overwritePermission & FileOverwriteEnum.ApplyToAll) == 0
                                                          ? GetOverwritePermission(_data.Settings.NamingSettings.GetMaskedName(fileName, exportParameters.FileFormat))
                                                          : overwritePermission;

                            // Only an answer flagged ApplyToAll is remembered for the following
                            // files.
                            if ((check & FileOverwriteEnum.ApplyToAll) != 0)
                            {
                                overwritePermission = check;
                            }

                            // Skipping leaves before the counter advances, so a skipped file does
                            // not use up a number.
                            if ((check & FileOverwriteEnum.Skip) != 0)
                            {
                                continue;
                            }

                            if ((check & FileOverwriteEnum.KeepBoth) != 0)
                            {
                                // KeepBoth moves the export to a fresh masked name and leaves the
                                // existing file untouched.
                                path = _data.Settings.NamingSettings.GetNewMaskedFullName(fileName, exportParameters.FileFormat);
                            }
                        }

                        exit.ThrowIfCancellationRequested();

                        // Advanced before the export, so the next bracket's masked name gets the
                        // following number.
                        _data.Settings.NamingSettings.IncrementCounter();
                        exportParameters.ExportFilePath = path;

                        // A new Processing instance per bracket, disposed once the export and the
                        // EXIF copy are done.
                        using (var processing = new Processing(ProcessingTypeEnum.ViewResult, AppSettings.ProcessingSettings))
                        {
                            exit.ThrowIfCancellationRequested();

                            _processingModel.ResetEvent.Reset();

                            // When the output path equals the source, processing replaces the
                            // source file. Its EXIF is therefore saved first to a temporary .mie
                            // file in the same directory and written back onto the result
                            // afterwards.
                            if (string.Equals(exportParameters.FilePathOriginalMiddle, exportParameters.ExportFilePath))
                            {
                                exit.ThrowIfCancellationRequested();

                                var tempFilePath = Path.Combine(Path.GetDirectoryName(exportParameters.ExportFilePath), "tempExif.mie");

                                _exifToolWrapper.CopyExifData(exportParameters.FilePathOriginalMiddle, tempFilePath, false);

                                _processingModel.Process(bracket.Images.Select(i => i.FullName), processing, _data.Preset, exportParameters, image.IsRaw, _data.Settings.HDRSettings, exit);

                                _exifToolWrapper.CopyExifDataFromFile(tempFilePath, exportParameters.ExportFilePath);
                            }
                            else
                            {
                                exit.ThrowIfCancellationRequested();

                                _processingModel.Process(bracket.Images.Select(i => i.FullName), processing, _data.Preset, exportParameters, image.IsRaw, _data.Settings.HDRSettings, exit);

                                // Here the source is untouched, so EXIF can be read from it after
                                // processing.
                                _exifToolWrapper.CopyExifData(exportParameters.FilePathOriginalMiddle, exportParameters.ExportFilePath, true);
                            }

                        }

                        // Checked after each bracket, so a cancel takes effect before the next
                        // dequeue.
                        exit.ThrowIfCancellationRequested();
                        cancel.ThrowIfCancellationRequested();
                    }
                    while (queue.Count > 0);
                }
                catch (AccessViolationException)
                {
                }
                catch (OperationCanceledException)
                {
                    // Either token lands here; the analytics event is sent without being awaited.
                    Analytics.SendAsync(AnalyticsEventsEnum.BatchProcessingCanceled);
                }

                // Select returns a lazy view over the queue; after a complete run it is empty.
                return queue.Select(b => b);
            },
            cancel);
        }

        /// <summary>
        /// Builds one bracket's export parameters from the settings and the size computed for it.
        /// Resolution is 240 dpi for TIFF and JPEG and 96 for every other format. Quality maps the
        /// 0–100 setting linearly: 80 gives 80 × 0.8 + 20 = 84, and 0 gives 20.
        /// </summary>
        private ExportParameters GetExportParameters(Size size)
        {
            return new ExportParameters
            {
                ColorDepth = _data.Settings.ExportSettings.ColorDepth,
                ColorSpace = _data.Settings.ExportSettings.ColorSpace,
                CompressionType = _data.Settings.ExportSettings.CompressionType,
                FileFormat = _data.Settings.ExportSettings.FileFormat,
                Height = size.Height,
                Width = size.Width,
                ResizeType = _data.Settings.ResizeSettings.ResizeType,
                Resolution = _data.Settings.ExportSettings.FileFormat == Infrastructure.DataModels.Export.Enums.FileFormats.Tiff || _data.Settings.ExportSettings.FileFormat == Infrastructure.DataModels.Export.Enums.FileFormats.Jpeg ? 240 : 96,
                ResolutionUnit = Infrastructure.DataModels.Export.Enums.ResolutionUnits.DotsPerInch,
                Quality = _data.Settings.ExportSettings.Quality * 0.8 + 20, // 20 - 100
                SharpenType = _data.Settings.SharpenSettings.SharpenType,
            };
        }

        /// <summary>
        /// Returns the dialog's answer flags for the given masked file name; the flags may include
        /// ApplyToAll, Skip or KeepBoth.
        /// </summary>
        private FileOverwriteEnum GetOverwritePermission(string fileName)
        {
            return _overwriteDialogHelper.ShowDialog(fileName, true);
        }
    }
}
