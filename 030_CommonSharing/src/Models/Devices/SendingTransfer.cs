/*
 * Turns the base class's completion callbacks into events: FileSent for each finished file, and
 * AllFilesSent, which passes the transfer itself so a handler can unsubscribe from it.
 */
using System;
using System.Collections.Generic;
using Sydalin.Share.Networking;

namespace Common.Sharing.Models.Devices
{
    internal class SendingTransfer : SendingTransferBase
    {
        public event Action<SendingTransfer> AllFilesSent;
        public event Action<string> FileSent;

        public SendingTransfer(string id, List<SendingFile> files) : base(id, files)
        {
        }

        protected override void Completed()
        {
            AllFilesSent?.Invoke(this);
        }

        protected override void FileCompleted(string filePath)
        {
            FileSent?.Invoke(filePath);
        }

    }
}
