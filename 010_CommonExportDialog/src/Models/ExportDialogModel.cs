/*
 * Drives image export for the dialog and the plugin flow. It resolves target paths and checks them
 * through one shared ExportPathValidator, shows a blocking progress indicator, and runs the export
 * through ImageExporter. It then saves the used parameters, sends analytics, and publishes
 * hide-progress and export-finished events through the Prism event aggregator. Single, batch and
 * plugin exports all funnel into ExportImageAsync and share the validator's remembered overwrite
 * choice and the one cancellation source field, which each export replaces.
 */
using Common.Core.Containers;
using Common.Core.Contracts.Export;
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.ExportDialog.DataModels;
using Common.ExportDialog.Helpers;
using Common.Files.Export;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Infrastructure.Enums.Dialogs;
using Common.Plugin;
using Common.Settings;
using Common.Web.Helpers;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.ExportDialog.Models;

public class ExportDialogModel
{
    #region private

    private readonly IExportCallback _exportCallback;
    private readonly IEventAggregator _eventAggregator;
    private CancellationTokenSource _cancellationTokenSource;
    private readonly IPluginManager _pluginManager;

    private readonly ExportPathValidator _pathValidator;
    private readonly ImageExporter _imageExporter;

    #endregion

    #region internal
    #endregion

    #region public

    public Func<bool> RequestOverwrite;

    #endregion

    #region ctor

    public ExportDialogModel(IExportCallback exportCallback = null)
    {
        _exportCallback = exportCallback;
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        _pluginManager = PluginManager.Instance;

        _pathValidator = CreatePathValidator(_pluginManager.IsPluginMode);
        _imageExporter = new ImageExporter();

        Init();
    }

    private static ExportPathValidator CreatePathValidator(bool isPluginMode)
    {
        // In plugin mode the validator starts as OverwriteForAll, so an existing file is
        // overwritten without a dialog; otherwise it starts at None and the first clash asks the
        // user.
        FileOverwriteEnum defaultDialogResult = isPluginMode ? FileOverwriteEnum.OverwriteForAll : FileOverwriteEnum.None;
        return new ExportPathValidator(defaultDialogResult);
    }

    #endregion

    #region public

    /// <summary>
    /// In plugin mode returns the original image path. Otherwise it places the export name, forced
    /// to a .jpg extension, in the directory of the saved export path, or in the fallback directory
    /// when none is saved or that directory no longer exists. Example: ExportFileName "photo.png"
    /// with saved path "C:\out\a.jpg" gives "C:\out\photo.jpg".
    /// </summary>
    public string GetFilePath(IExportInformationProvider infoProvider)
    {
        _ = infoProvider ?? throw new ArgumentNullException(nameof(infoProvider));

        string filePath;

        if (_pluginManager.IsPluginMode)
        {
            filePath = infoProvider.OriginalImagePath;
        }
        else
        {
            var exportPath        = CommonSettings.Instance.ExportParameters.ExportFilePath;
            var exportDirectory   = string.IsNullOrEmpty(exportPath) || !Directory.Exists(Path.GetDirectoryName(exportPath)) ? ExportParameters.GetFallbackDirectory() : Path.GetDirectoryName(exportPath);
            var exportFileName    = Path.GetFileNameWithoutExtension(infoProvider.ExportFileName) + ".jpg";
            filePath = Path.Combine(exportDirectory, exportFileName);
        }

        return filePath;
    }

    public Size GetImageSize(IExportInformationProvider infoProvider)
    {
        _ = infoProvider ?? throw new ArgumentNullException(nameof(infoProvider));

        int width  = infoProvider.OriginalImageWidth;
        int height = infoProvider.OriginalImageHeight;

        return new Size(width, height);
    }

    /// <summary>
    /// Publishes the Cancelled result; unlike a finished export, it does not publish HideProgress.
    /// </summary>
    public void CloseDialog()
    {
        RaiseExportFinished(ExportResultEnum.Cancelled);
    }

    /// <summary>
    /// When the validator rejects the path, nothing happens: no progress, no export and no events.
    /// On success the parameters are updated in place with the resolved path and flip/rotate info.
    /// Only after the export completes are the checkpoint, saved settings, analytics and finished
    /// events produced.
    /// </summary>
    public async Task ExportImage(IExportInformationProvider infoProvider, ExportParameters parameters, bool isPluginMode)
    {
        infoProvider = infoProvider.OrThrowIfNull(nameof(infoProvider));
        parameters   = parameters.OrThrowIfNull(nameof(parameters));

        string exportFilePath = parameters.ExportFilePath;

        if (_pathValidator.ValidateExportPath(exportFilePath, out exportFilePath))
        {
            _cancellationTokenSource = new CancellationTokenSource();

            ShowProgress(_cancellationTokenSource);

            parameters.ExportFilePath = exportFilePath;
            parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;

            await ExportImageAsync(infoProvider, parameters, _cancellationTokenSource.Token, isPluginMode);

            infoProvider.SetSaveCheckPoint();

            CommonSettings.Instance.SaveExportParameters(parameters);

            Analytics.SendAsync(AnalyticsEventsEnum.Export, 1).DontAwait();

            RaiseExportFinishedEvents();
        }
    }

    /// <summary>
    /// Notifies the optional callback before and after the export. The finished callback gets null
    /// when the provider was not constructed and nothing was exported. The provider is disposed
    /// when the using block ends, whether or not the export ran.
    /// </summary>
    private async Task ExportImageAsync(IExportInformationProvider infoProvider, ExportParameters parameters, CancellationToken token, bool isPluginMode)
    {
        string exportedImagePath = null;

        _exportCallback?.OnExportStarted(parameters.ExportFilePath);

        ICommonLayersManager layersManager = null;
        IExportManager exportManager = null;

        using (infoProvider)
        {
            // The manager lookups run on the thread pool, and the token only stops the work from
            // starting if it is already cancelled. ConfigureAwait(false) means the rest of this
            // method, including the callbacks and the plugin import, may continue off the UI
            // thread.
            await Task.Run(() =>
            {
                layersManager = infoProvider.GetLayersManager();
                exportManager = infoProvider.GetExportManager();

            }, token).ConfigureAwait(false);

            if (infoProvider.IsConstructed)
            {
                await _imageExporter.Export(parameters, token, layersManager, exportManager, infoProvider.Document).ConfigureAwait(false);
                exportedImagePath = parameters.ExportFilePath;
            }

            if (isPluginMode)
            {
                _pluginManager.ImportImage(parameters.ExportFilePath);
            }
        }

        _exportCallback?.OnExportFinished(exportedImagePath);
    }

    /// <summary>
    /// A null or empty list does nothing. Each item is validated and exported in order with the
    /// shared token. Progress advances by one per item, whether it was exported or skipped, and
    /// exportedImagesCount counts only the exported ones for analytics.
    /// </summary>
    public async Task ExportImages(List<FileExportParameters> fileExportParameters)
    {
        int exportedImagesCount = 0;

        if (fileExportParameters.HasItems())
        {
            _cancellationTokenSource = new CancellationTokenSource();

            ExportProgressReporter reporter = ShowProgress(_cancellationTokenSource, fileExportParameters.Count);

            var token = _cancellationTokenSource.Token;

            try
            {
                foreach (var export in fileExportParameters)
                {
                    var parameters   = export.Parameters;
                    var infoProvider = export.InfoProvider;
                    var exportFilePath = parameters.ExportFilePath;

                    if (_pathValidator.ValidateExportPath(exportFilePath, out exportFilePath))
                    {
                        parameters.ExportFilePath = exportFilePath;
                        parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;

                        await ExportImageAsync(infoProvider, parameters, token, false);

                        exportedImagesCount++;
                    }
                    reporter.ReportProgress(1);
                }
            }
            catch (OperationCanceledException)
            {
            }

            // Reached after both completion and cancellation: the first item's parameters are
            // saved as the new defaults, and the finished events still fire.
            var exportParams = fileExportParameters.First().Parameters;
            CommonSettings.Instance.SaveExportParameters(exportParams);

            Analytics.SendAsync(AnalyticsEventsEnum.Export, exportedImagesCount).DontAwait();

            RaiseExportFinishedEvents();
        }
    }

    /// <summary>
    /// Builds plugin export parameters for the image size and picks the output path. The plugin
    /// manager's ResultPath is used if set. Otherwise the derived path is converted to .tif unless
    /// an external editor is in use, with a numbered name when that .tif exists and no temp folder
    /// was requested. Returns the path that ExportImage was asked to write.
    /// </summary>
    public async Task<string> ExportImagePlugin(IExportInformationProvider infoProvider, bool useTempFolder = false)
    {
        if (infoProvider == null)
        {
            throw new ArgumentNullException(nameof(infoProvider));
        }

        var parameters = ExportParameters.GetPluginParameters(GetImageSize(infoProvider));
        parameters.FilePathOriginalMiddle = infoProvider.OriginalImagePath;

        var filePath =_pluginManager.ResultPath;

        if (string.IsNullOrEmpty(_pluginManager.ResultPath))
        {
            filePath = GetFilePath(infoProvider);

            var extension = Path.GetExtension(filePath);
            var isExternalEditor = PluginHelper.Instance.IsExternalEditor;

            if (!isExternalEditor)
            {
                // string.Replace swaps every occurrence of the extension text, not just the
                // ending.
                filePath = filePath.Replace(extension, ".tif");
                extension = Path.GetExtension(filePath);

                if (File.Exists(filePath) && !useTempFolder)
                {
                    filePath = GetNewFilePath(filePath.Replace(extension, ""), extension);
                }
            }
        }

        if (useTempFolder)
        {
            // Only the file name is kept, now placed in the system temp folder. A stale copy there
            // is deleted, and a failed delete is only logged.
            filePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));

            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }
        }

        parameters.ExportFilePath = filePath;
        parameters.FileFormat = ExportParameters.GetPluginFileFormat(filePath);
        parameters.FlipRotateInfo = infoProvider.FlipRotateInfo;

        // Passes plugin mode, so the written file is imported back through the plugin manager.
        await ExportImage(infoProvider, parameters, true);

        return filePath;
    }

    /// <summary>
    /// Publishes a blocking progress item that carries the cancellation source and is sized for
    /// itemsCount, then returns a reporter the caller advances per item. When there is no WPF
    /// Application, the dispatcher call is skipped.
    /// </summary>
    public ExportProgressReporter ShowProgress(CancellationTokenSource token, int itemsCount = 1)
    {
        var progressInfo = new BlockingProgressInfo(TranslatorExtension.Translate(@"Exporting"), false, token);
        progressInfo.SetTotalItems(itemsCount);

        var reporter = new ExportProgressReporter(progressInfo);
        reporter.SetTotalCount(itemsCount);

        _eventAggregator.GetEvent<UIEvents.ShowProgress>().Publish(progressInfo);

        //dummy call to ensure that progress is shown before export
        System.Windows.Application.Current?.Dispatcher.Invoke(() => { });

        return reporter;
    }

    public void RaiseHideProgress()
    {
        _eventAggregator.GetEvent<UIEvents.HideProgress>().Publish();
    }

    private void Init()
    {
    }

    private void OnExportCancelled()
    {
        _cancellationTokenSource?.Cancel();
        RaiseExportFinishedEvents();
    }

    /// <summary>
    /// Appends _N before the extension until a free name is found. Example: with photo_0.tif and
    /// photo_1.tif present, it returns photo_2.tif.
    /// </summary>
    private string GetNewFilePath(string path, string extension)
    {
        int    i        = 0;
        string filePath = path + "_" + i + extension;

        while (File.Exists(filePath))
        {
            filePath = path + "_" + i + extension;
            i++;
        }

        return filePath;
    }

    /// <summary>
    /// Progress is hidden before the Exported result is published.
    /// </summary>
    private void RaiseExportFinishedEvents()
    {
        RaiseHideProgress();
        RaiseExportFinished(ExportResultEnum.Exported);
    }

    private void RaiseExportFinished(ExportResultEnum exportResult)
    {
        _eventAggregator.GetEvent<ExportEvents.ExportFinished>().Publish(exportResult);
    }

    #endregion
}
