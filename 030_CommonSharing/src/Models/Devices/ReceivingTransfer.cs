/*
 * Receives files from a device into a folder and reports progress through events. The base class
 * calls the overrides: CreateFilePath picks each file's destination, and the others report a
 * finished file, the finished set, or an abort.
 */
using Common.Infrastructure.Mediators;
using System;
using Sydalin.Share.Networking;

namespace Common.Sharing.Models.Devices
{
    public class ReceivingTransfer : ReceivingTransferBase
    {
        private readonly string folder;

        public event Action<string> FileReceived;
        public event Action<string> FileReceiveStart;
        public event Action AllFilesReceived;
        public event Action FilesReceiveAborted;

        public ReceivingTransfer(string folder, string id, int fileCount, long totalSize) : base(id, fileCount, totalSize)
        {
            this.folder = folder;
        }

        public override void Aborted()
        {
            FilesReceiveAborted?.Invoke();
        }

        protected override string CreateFilePath(string fileId, string fileFormat)
        {
            string fileName = GetFileName(fileId, fileFormat);
            // Reports the full destination path.
            FileReceiveStart?.Invoke(fileName);
            return fileName;
        }

        protected override void Completed()
        {
            AllFilesReceived?.Invoke();
        }

        protected override void FileCompleted(string filePath)
        {
            FileReceived?.Invoke(filePath);
        }

        /// <summary>
        /// Reduces both parts to bare names so no directory part survives: fileId a/b/photo.png
        /// with format jpg gives photo.jpg. A null format gives photo., and results of . or ..
        /// throw.
        /// </summary>
        private string GetFileName(string fileId, string fileFormat)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(fileId);
            string extension = System.IO.Path.GetFileName(fileFormat ?? string.Empty);
            string fileName = System.IO.Path.GetFileName(name + "." + extension);

            if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
            {
                throw new System.IO.InvalidDataException("Invalid file name received.");
            }

            // folder is prepended as it is, so it needs a trailing separator.
            return folder + fileName;
        }
    }
}
