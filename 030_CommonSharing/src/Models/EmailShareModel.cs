/*
 * Exports the open document to a temporary JPEG and hands that file to a mail sender, obtained
 * once from MailSenderFactory, so it can be sent as an email attachment. Progress is shown around
 * the export, and UploadFinished is raised when the work ends.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Email;
using Common.Files.Export;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Sharing.DataModels;
using Common.Sharing.Resources;
using Common.Settings;
using System;

namespace Common.Sharing.Models
{
    public class EmailShareModel : BaseShareModel
    {
        #region Fields

        private readonly IMailSender _mailSender;

        #endregion

        #region Constructors

        public EmailShareModel()
        {
            _mailSender = MailSenderFactory.Instance.GetMailSender();
        }

        #endregion

        /// <summary>
        /// Returns silently, with no progress shown, when the document or its name is null or
        /// empty, or when the temp folder is not writable. Otherwise the mail sender receives the
        /// file only if the export succeeded. In either case, progress is hidden and UploadFinished
        /// is raised with a default-constructed result.
        /// </summary>
        public async void ShareImage(IImageDocument document)
        {
            string exportFilePath = GetTempAttachmentPath(document?.Name);
            if (string.IsNullOrEmpty(exportFilePath))
            {
                return;
            }

            ShowProgress(ShareStrings.ProgressExportImage);

            ExportParameters exportParameters = ExportParameters.GetDefaultParameters(CommonSettings.Instance.ExportParameters, document.ImageStorage.ImageInfo.CurrentImageSize);
            exportParameters.FileFormat = FileFormats.Jpg;
            exportParameters.ExportFilePath = exportFilePath;
            bool saveResult = await SaveImageJpgAsync(document, exportParameters, document.LayersManager, document.ExportManager);
            if (saveResult)
            {
                _mailSender.ShareFilesEmail(new[] { exportFilePath });
            }

            HideProgress();

            UploadResultDataModel uploadResult = new UploadResultDataModel();
            RaiseUploadFinished(uploadResult);
        }
    }
}
