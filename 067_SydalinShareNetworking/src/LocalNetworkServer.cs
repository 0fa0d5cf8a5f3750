/*
 * Runs one session at a time around a MessageStream. Listen accepts a single TCP client, sends a
 * Hello, and reads frames until the phone closes or the server stops, then always resets the
 * connection. Send, SendMirror and StopMirror write from other callers while ReadLoop reads, and
 * MessageStream keeps the frames whole. Incoming files go through one ReceivingTransferBase at a
 * time: the delegate creates it on a Files header, and it is cleared on completion or abort. Each
 * session needs its own Listen call, and StopServer ends the server for good.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Sydalin.Share.Networking
{
    /// <summary>
    /// TCP server on this machine for one phone at a time. Listen waits for a phone, greets it with
    /// the desktop's id and bundle, and serves it until it disconnects or the server stops. Frames
    /// are those of MessageStream.
    /// </summary>
    public class LocalNetworkServer
    {
        private readonly IPAddress _ip;
        private readonly int _port;
        private readonly string _desktopUid;
        private readonly string _desktopBundleId;
        private readonly ServerDelegate _serverDelegate;
        /// <summary>
        /// A single token source for the server's whole life that is never replaced, so after
        /// StopServer every Listen returns at once.
        /// </summary>
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();

        /// <summary>
        /// Created on the first Listen and then reused, so later sessions accept on the same port.
        /// </summary>
        private TcpListener _listener;
        private TcpClient _client;
        private MessageStream _connection;
        private ReceivingTransferBase _receiving;

        public event Action<int> FilesReceivingStarted;

        public LocalNetworkServer(IPAddress ip, int port, string desktopUid, string desktopBundleId, ServerDelegate serverDelegate)
        {
            _ip = ip ?? IPAddress.Loopback;
            _port = port;
            _desktopUid = desktopUid;
            _desktopBundleId = desktopBundleId;
            _serverDelegate = serverDelegate;
        }

        /// <summary>
        /// Set by the phone while its mirror view is hidden.
        /// </summary>
        public bool IsMirroringPaused { get; private set; }

        /// <summary>
        /// Serves one phone session under the given id; returns when it ends.
        /// </summary>
        public async Task Listen(string id)
        {
            if (_stop.IsCancellationRequested)
            {
                return;
            }

            if (_listener == null)
            {
                _listener = new TcpListener(_ip, _port);
                _listener.Start();
            }

            try
            {
                // Awaiting the whole session here means a second phone is not accepted until this
                // one ends.
                using (_client = await _listener.AcceptTcpClientAsync(_stop.Token).ConfigureAwait(false))
                {
                    _connection = new MessageStream(_client.GetStream());
                    IsMirroringPaused = false;

                    await _connection.WriteAsync(new TransferMessage { Type = TransferMessage.Hello, Id = id, DesktopUid = _desktopUid, DesktopBundleId = _desktopBundleId }, null, _stop.Token).ConfigureAwait(false);
                    // Returns when the phone closes the stream. The listed I/O, JSON and
                    // cancellation exceptions end the session quietly; any other exception
                    // propagates after cleanup.
                    await ReadLoop(_connection).ConfigureAwait(false);
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is IOException || e is InvalidDataException || e is System.Text.Json.JsonException || e is SocketException || e is ObjectDisposedException)
            {
            }
            finally
            {
                // Runs on every exit, so the next Listen starts clean and the delegate hears of
                // every ended session.
                _connection = null;
                _client = null;
                AbortReceiving();
                _serverDelegate?.OnDisconnected();
            }
        }

        /// <summary>
        /// Sends every file of the transfer to the connected phone, stopping before the next file
        /// once the transfer is aborted.
        /// </summary>
        public async Task Send(SendingTransferBase transfer)
        {
            // The connection is read once into a local, so a session that ends mid-send makes the
            // writes fail rather than switch to a new phone.
            var connection = _connection ?? throw new InvalidOperationException("No device is connected.");
            bool isShare = (transfer as MirroringTransfer)?.IsShare == true;

            // The header announces the count and the total bytes up front; for example, files of
            // 100 and 250 bytes give FileCount 2 and Size 350.
            await connection.WriteAsync(new TransferMessage
            {
                Type = isShare ? TransferMessage.MirrorShare : TransferMessage.Files,
                Id = transfer.Id,
                FileCount = transfer.Files.Count,
                Size = transfer.Files.Sum(f => f.Size)
            }, null, _stop.Token).ConfigureAwait(false);

            foreach (var file in transfer.Files)
            {
                // An abort is only seen between files: a file already being written is finished
                // first, and then an Abort frame tells the phone to drop the transfer.
                if (transfer.IsAborted)
                {
                    await connection.WriteAsync(new TransferMessage { Type = TransferMessage.Abort, Id = transfer.Id }, null, _stop.Token).ConfigureAwait(false);
                    return;
                }

                using (var stream = File.OpenRead(file.Path))
                {
                    await connection.WriteAsync(FileMessage(transfer.Id, file, stream.Length), stream, _stop.Token).ConfigureAwait(false);
                }

                transfer.OnFileSent(file);
            }

            transfer.OnAllFilesSent();
        }

        /// <summary>
        /// Sends one mirror image whose bytes are read from the stream's current position.
        /// </summary>
        public async Task SendMirror(MirroringTransfer transfer, Stream stream)
        {
            var connection = _connection ?? throw new InvalidOperationException("No device is connected.");
            var file = transfer.Files.First();
            // Only the bytes from the current position on are sent, so a 5000-byte stream at
            // position 1000 gives Size 4000.
            var message = FileMessage(transfer.Id, file, stream.Length - stream.Position);
            message.Type = TransferMessage.Mirror;

            await connection.WriteAsync(message, stream, _stop.Token).ConfigureAwait(false);
            transfer.OnAllFilesSent();
        }

        public Task StopMirror()
        {
            var connection = _connection;
            return connection == null
                ? Task.CompletedTask
                : connection.WriteAsync(new TransferMessage { Type = TransferMessage.StopMirror }, null, _stop.Token);
        }

        public void StopServer()
        {
            // Cancels first so every pending await sees the stop; closing the client and the
            // listener then breaks any read or accept still blocked.
            _stop.Cancel();
            _client?.Close();
            _listener?.Stop();
        }

        private static TransferMessage FileMessage(string transferId, SendingFile file, long size)
        {
            return new TransferMessage { Type = TransferMessage.File, Id = transferId, Name = file.Id, Format = file.Format, Size = size };
        }

        private async Task ReadLoop(MessageStream connection)
        {
            TransferMessage message;

            // A null message means the phone closed the stream, which ends the loop and the
            // session; message types not listed below are ignored.
            while ((message = await connection.ReadAsync(_stop.Token).ConfigureAwait(false)) != null)
            {
                switch (message.Type)
                {
                    case TransferMessage.Hello:
                        _serverDelegate?.OnDeviceName(message.Name);
                        break;
                    case TransferMessage.Files:
                        // A new Files header replaces any unfinished incoming transfer, which is
                        // aborted first; FilesReceivingStarted fires before the delegate creates
                        // the new one.
                        AbortReceiving();
                        FilesReceivingStarted?.Invoke(message.FileCount);
                        _receiving = _serverDelegate?.CreateReceivingTransfer(message.Id, message.FileCount, message.Size);
                        break;
                    case TransferMessage.File:
                        await ReceiveFile(connection, message).ConfigureAwait(false);
                        break;
                    case TransferMessage.Abort:
                        AbortReceiving();
                        break;
                    case TransferMessage.RequestMirror:
                        _serverDelegate?.OnMirroringRequested();
                        break;
                    case TransferMessage.MirrorShare:
                        _serverDelegate?.OnMirrorShareRequested();
                        break;
                    case TransferMessage.PauseMirror:
                        IsMirroringPaused = true;
                        break;
                    case TransferMessage.ResumeMirror:
                        IsMirroringPaused = false;
                        break;
                }
            }
        }

        /// <summary>
        /// A file outside a started transfer is read and dropped, so the stream stays in step.
        /// </summary>
        private async Task ReceiveFile(MessageStream connection, TransferMessage message)
        {
            var receiving = _receiving;

            if (receiving == null)
            {
                // Stream.Null swallows the payload, so its bytes are still consumed and the next
                // header line is read from the right place.
                await connection.ReadPayloadAsync(Stream.Null, message.Size, _stop.Token).ConfigureAwait(false);
                return;
            }

            string filePath = receiving.StartFile(message.Name, message.Format);

            using (var file = File.Create(filePath))
            {
                await connection.ReadPayloadAsync(file, message.Size, _stop.Token).ConfigureAwait(false);
            }

            receiving.EndFile(filePath);

            // A completed transfer is dropped so that a later Abort or disconnect does not report
            // it as aborted.
            if (receiving.IsCompleted)
            {
                _receiving = null;
            }
        }

        private void AbortReceiving()
        {
            var receiving = _receiving;
            // Cleared before Aborted is called, so the field is already empty during that call;
            // completed transfers are never reported as aborted.
            _receiving = null;

            if (receiving != null && !receiving.IsCompleted)
            {
                receiving.Aborted();
            }
        }
    }
}
