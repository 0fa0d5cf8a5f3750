using System.Collections.Generic;

namespace Sydalin.Share.Networking
{
    /// <summary>
    /// Files going to the phone as one transfer. The server reports each written file and the end
    /// of the transfer; Abort stops it before the next file.
    /// </summary>
    public abstract class SendingTransferBase
    {
        protected SendingTransferBase(string id, List<SendingFile> files)
        {
            Id = id;
            Files = files;
        }

        public string Id { get; }

        public List<SendingFile> Files { get; }

        public bool IsAborted { get; private set; }

        public bool IsCompleted { get; private set; }

        public void Abort()
        {
            IsAborted = true;
        }

        internal void OnFileSent(SendingFile file)
        {
            FileCompleted(file.Path);
        }

        internal void OnAllFilesSent()
        {
            IsCompleted = true;
            Completed();
        }

        protected abstract void Completed();

        protected abstract void FileCompleted(string filePath);
    }
}
