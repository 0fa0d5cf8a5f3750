/*
 * Frames messages over one duplex stream. WriteAsync sends a header line and an optional payload
 * under a single-slot lock. ReadAsync returns the next header, and the caller must then take that
 * header's payload with ReadPayloadAsync before calling ReadAsync again. Reads take no lock, so
 * only one reader may use the stream at a time.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Sydalin.Share.Networking
{
    /// <summary>
    /// Reads and writes frames: a UTF-8 JSON header line ending in '\n', then the payload bytes the
    /// header's Size names. Writes are serialized so frames from several senders never interleave.
    /// </summary>
    public class MessageStream
    {
        private const int BufferSize = 81920;
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

        private readonly Stream _stream;
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);

        public MessageStream(Stream stream)
        {
            _stream = stream;
        }

        public async Task WriteAsync(TransferMessage message, Stream payload = null, CancellationToken token = default)
        {
            await _writeLock.WaitAsync(token).ConfigureAwait(false);
            try
            {
                // The shared options camel-case property names on both ends, and compact
                // serialization escapes any newline inside strings, so the header stays one line.
                byte[] header = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message, JsonOptions) + "\n");
                await _stream.WriteAsync(header, 0, header.Length, token).ConfigureAwait(false);

                if (payload != null)
                {
                    // Exactly message.Size bytes are copied; a payload shorter than that throws
                    // EndOfStreamException.
                    await CopyAsync(payload, _stream, message.Size, token).ConfigureAwait(false);
                }

                await _stream.FlushAsync(token).ConfigureAwait(false);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        /// <summary>
        /// Returns null when the other side has closed the connection.
        /// </summary>
        public async Task<TransferMessage> ReadAsync(CancellationToken token = default)
        {
            var line = new MemoryStream();
            var oneByte = new byte[1];

            while (true)
            {
                // Reading one byte at a time leaves the payload that follows the newline unread in
                // the stream, ready for ReadPayloadAsync.
                int read = await _stream.ReadAsync(oneByte, 0, 1, token).ConfigureAwait(false);
                if (read == 0)
                {
                    // A close in the middle of a header line also gives null, and the partial line
                    // is dropped.
                    return null;
                }

                if (oneByte[0] == (byte)'\n')
                {
                    break;
                }

                line.WriteByte(oneByte[0]);
            }

            return JsonSerializer.Deserialize<TransferMessage>(Encoding.UTF8.GetString(line.ToArray()), JsonOptions);
        }

        /// <summary>
        /// Copies exactly size payload bytes of the current frame into target.
        /// </summary>
        public Task ReadPayloadAsync(Stream target, long size, CancellationToken token = default)
        {
            return CopyAsync(_stream, target, size, token);
        }

        private static async Task CopyAsync(Stream source, Stream target, long size, CancellationToken token)
        {
            var buffer = new byte[BufferSize];
            long left = size;

            while (left > 0)
            {
                // Each pass asks for at most one buffer: 100000 bytes are copied as 81920 and then
                // 18080, and a size of 0 reads nothing.
                int read = await source.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, left), token).ConfigureAwait(false);
                if (read == 0)
                {
                    throw new EndOfStreamException();
                }

                await target.WriteAsync(buffer, 0, read, token).ConfigureAwait(false);
                left -= read;
            }
        }
    }
}
