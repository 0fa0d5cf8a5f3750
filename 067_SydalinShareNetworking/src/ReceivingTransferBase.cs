namespace Sydalin.Share.Networking
{
    /// <summary>
    /// Files coming from the phone as one transfer. The derived class chooses where each file is
    /// written and hears of each written file, of the end and of an abort.
    /// </summary>
    public abstract class ReceivingTransferBase
    {
        private int _receivedCount;

        protected ReceivingTransferBase(string id, int fileCount, long totalSize)
        {
            Id = id;
            FileCount = fileCount;
            TotalSize = totalSize;
        }

        public string Id { get; }

        public int FileCount { get; }

        public long TotalSize { get; }

        public bool IsCompleted => _receivedCount >= FileCount;

        public abstract void Aborted();

        internal string StartFile(string fileId, string fileFormat)
        {
            return CreateFilePath(fileId, fileFormat);
        }

        internal void EndFile(string filePath)
        {
            _receivedCount++;
            FileCompleted(filePath);

            if (IsCompleted)
            {
                Completed();
            }
        }

        protected abstract string CreateFilePath(string fileId, string fileFormat);

        protected abstract void Completed();

        protected abstract void FileCompleted(string filePath);
    }
}
