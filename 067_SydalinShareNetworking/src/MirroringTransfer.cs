using System;
using System.Collections.Generic;

namespace Sydalin.Share.Networking
{
    /// <summary>
    /// One image for the phone's mirror view; with isShare it is a file the phone asked to keep.
    /// </summary>
    public class MirroringTransfer : SendingTransferBase
    {
        public event Action<MirroringTransfer> OnCompleted;

        public MirroringTransfer(string id, SendingFile file, bool isShare = false) : base(id, new List<SendingFile> { file })
        {
            IsShare = isShare;
        }

        public bool IsShare { get; }

        protected override void Completed()
        {
            OnCompleted?.Invoke(this);
        }

        protected override void FileCompleted(string filePath)
        {
        }
    }
}
