/*
 * Passes calls from the connection code on as events and serves each incoming transfer.
 * CreateReceivingTransfer creates the storage folder, raises FilesReceiveStart, then returns a
 * StorageTransfer that routes its file paths, per-file results, completion and abort back to this
 * object's events. Each file path comes from GetFilePath, which cuts the phone's id and format
 * down to a bare file name inside the storage folder and raises FileReceiveStart before returning
 * it.
 */
using System;
using System.IO;

namespace Sydalin.Share.Networking
{
    /// <summary>
    /// Turns what the phone sends into events, and writes the files it sends into the storage
    /// folder.
    /// </summary>
    public class ServerDelegate
    {
        private readonly string _storagePath;

        public event Action MirrorShareRequested;
        public event Action<string> DeviceNameChanged;
        public event Action Disconnected;
        public event Action<string> FilesReceiveStart;
        public event Action<string> FileReceiveStart;
        public event Action<string> FileReceived;
        public event Action AllFilesReceived;
        public event Action FilesReceiveAborted;
        public event Action MirroringRequested;

        public ServerDelegate(string storagePath)
        {
            _storagePath = storagePath;
        }

        internal void OnDeviceName(string deviceName) => DeviceNameChanged?.Invoke(deviceName);

        internal void OnDisconnected() => Disconnected?.Invoke();

        internal void OnMirrorShareRequested() => MirrorShareRequested?.Invoke();

        internal void OnMirroringRequested() => MirroringRequested?.Invoke();

        internal ReceivingTransferBase CreateReceivingTransfer(string id, int fileCount, long totalSize)
        {
            // CreateDirectory does nothing when the folder already exists, so every transfer can
            // call it.
            Directory.CreateDirectory(_storagePath);
            FilesReceiveStart?.Invoke(_storagePath);

            return new StorageTransfer(this, id, fileCount, totalSize);
        }

        /// <summary>
        /// Only the file name part of what the phone sends is kept, so nothing is written outside
        /// the storage folder.
        /// </summary>
        private string GetFilePath(string fileId, string fileFormat)
        {
            // Directory parts are dropped from both pieces: id "../a.jpg" with format "sub/png"
            // gives "a.png".
            string fileName = Path.GetFileName(Path.GetFileNameWithoutExtension(fileId ?? string.Empty) + "." + Path.GetFileName(fileFormat ?? string.Empty));

            // A null or empty id leaves a name like ".png" with nothing before the extension,
            // which is refused; id ".x" with format "." gives "..", which the second test catches.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(fileName)) || fileName == "..")
            {
                throw new InvalidDataException("Invalid file name received.");
            }

            string filePath = Path.Combine(_storagePath, fileName);
            FileReceiveStart?.Invoke(filePath);

            return filePath;
        }

        private class StorageTransfer : ReceivingTransferBase
        {
            private readonly ServerDelegate _owner;

            /// <summary>
            /// The owner reference lets the nested class raise the owner's events, which only the
            /// owner can invoke.
            /// </summary>
            public StorageTransfer(ServerDelegate owner, string id, int fileCount, long totalSize) : base(id, fileCount, totalSize)
            {
                _owner = owner;
            }

            public override void Aborted() => _owner.FilesReceiveAborted?.Invoke();

            protected override string CreateFilePath(string fileId, string fileFormat) => _owner.GetFilePath(fileId, fileFormat);

            protected override void Completed() => _owner.AllFilesReceived?.Invoke();

            protected override void FileCompleted(string filePath) => _owner.FileReceived?.Invoke(filePath);
        }
    }
}
