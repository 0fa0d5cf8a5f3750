/*
 * Base for share targets that export the current image to a JPEG file and report the outcome.
 * Derived classes typically call GetTempAttachmentPath to choose a file and ShareImageJpgAsync to
 * export into it, then use RaiseUploadStarted and RaiseUploadFinished. Progress display and the
 * export-finished notice go through the Prism event aggregator taken from the global
 * EventContainer in the constructor. A successful upload result is therefore also published
 * application-wide as ExportFinished with Success.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Export;
using Common.Files.Export;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Sharing.DataModels;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Files.Helpers;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Settings;
using Common.Sharing.Resources;
using Prism.Events;

namespace Common.Sharing.Models
{
    public abstract class BaseShareModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;

        #endregion

        #region Events

        public event Action<UploadResultDataModel> UploadFinished;
        public event Action UploadStarted;

        #endregion

        public BaseShareModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Publishes a blocking progress message. The empty synchronous Dispatcher.Invoke
        /// round-trips through the WPF UI dispatcher when an Application exists; it is skipped when
        /// Application.Current is null.
        /// </summary>
        protected void ShowProgress(string message)
        {
            BlockingProgressInfo progressInfo = new BlockingProgressInfo(message);
            _eventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);
            System.Windows.Application.Current?.Dispatcher.Invoke(() => { });
        }

        protected void HideProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        /// <summary>
        /// The image comes from the document when one is given and from the provider otherwise. If
        /// both are null, nothing is exported and false is returned. Progress is shown first and
        /// hidden after the export returns.
        /// </summary>
        protected async Task<bool> ShareImageJpgAsync(string exportFilePath, IImageDocument document, IExportInformationProvider provider)
        {
            bool result = false;
            ShowProgress(ShareStrings.ProgressExportImage);

            if (document != null)
            {
                // Default export settings are sized from the document's current image size, then
                // forced to JPEG at the requested path with the document's flip and rotate state.
                ExportParameters exportParameters = ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters, document.ImageStorage.ImageInfo.CurrentImageSize);
                exportParameters.FlipRotateInfo = document.FlipRotateImageManager.FlipRotateInfo;
                exportParameters.FileFormat = FileFormats.Jpg;
                exportParameters.ExportFilePath = exportFilePath;
                result = await SaveImageJpgAsync(document, exportParameters, document.LayersManager, document.ExportManager);
            }
            else if (provider != null)
            {
                // For the provider path, the size is the original image width and height, and the
                // layers and export managers come from the provider rather than from a document.
                ExportParameters exportParameters = ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters, new Size(provider.OriginalImageWidth, provider.OriginalImageHeight));
                exportParameters.FlipRotateInfo = provider.FlipRotateInfo;
                exportParameters.FileFormat = FileFormats.Jpg;
                exportParameters.ExportFilePath = exportFilePath;
                ICommonLayersManager layersManager = provider.GetLayersManager();
                IExportManager exportManager = provider.GetExportManager();
                result = await SaveImageJpgAsync(provider.Document, exportParameters, layersManager, exportManager);
            }

            HideProgress();
            return result;
        }

        /// <summary>
        /// Any exception from the exporter is logged and turned into false, so callers only see
        /// failure as a return value. A new CancellationToken() can never be cancelled, so the
        /// export always runs to completion or failure.
        /// </summary>
        protected async Task<bool> SaveImageJpgAsync(IImageDocument document, ExportParameters parameters, ICommonLayersManager layersManager, IExportManager exportManager)
        {
            try
            {
                ImageExporter exporter = new ImageExporter();
                await exporter.Export(parameters, new CancellationToken(), layersManager, exportManager, document);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a path in the system temp folder from the name without its extension plus ".jpg".
        /// For example, "C:\pics\photo.png" becomes "&lt;temp&gt;\photo.jpg". It returns null for a
        /// null or empty name, or when the temp folder is not writable.
        /// </summary>
        protected string GetTempAttachmentPath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            string path = Path.GetTempPath();
            if (!FileSystemHelper.IsDirectoryWritable(path, false))
            {
                return null;
            }

            path = Path.Combine(path, (Path.GetFileNameWithoutExtension(fileName) ?? fileName) + ".jpg");
            // Any existing file at that path is deleted first, so the export writes a fresh file
            // and the same name can be shared repeatedly.
            FileSystemHelper.DeleteFile(path);
            return path;
        }

        #region Files Uploading

        protected void RaiseUploadStarted()
        {
            UploadStarted?.Invoke();
        }

        /// <summary>
        /// Subscribers are notified first. Only a successful result also publishes ExportFinished
        /// with Success; a failed result publishes nothing on the aggregator.
        /// </summary>
        protected void RaiseUploadFinished(UploadResultDataModel uploadResult)
        {
            UploadFinished?.Invoke(uploadResult);
            if (uploadResult.IsSuccessful)
            {
                _eventAggregator.GetEvent<ExportFinished>().Publish(ExportResultEnum.Success);
            }
        }

        #endregion

    }
}
