/*
 * Runs the share server on a free loopback port, with the test's TcpClient acting as the phone and
 * speaking through a MessageStream. Each test first reads the server's Hello. The first test sends
 * files from the phone and checks the delegate's events and the files on disk. The second sends a
 * file and then an aborted transfer from the server, and reads what arrives. Dispose closes the
 * phone, stops the server, waits for the listen task and removes the storage folder.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Sydalin.Share.Networking;

namespace Sydalin4.Tests.Tools
{
    /// <summary>
    /// The local share server as DeviceModel joins it (a ServerDelegate on the storage folder, a
    /// LocalNetworkServer on a free port of this machine's loopback address), with the test acting as the phone.
    /// </summary>
    public class ShareServerTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance; Dispose deletes it if the server created it.
        /// </summary>
        private readonly string _storage = Path.Combine(Path.GetTempPath(), "td-share-" + Guid.NewGuid().ToString("N"));
        private readonly ServerDelegate _delegate;
        private readonly LocalNetworkServer _server;
        /// <summary>
        /// The task returned by Listen, waited on in Dispose so the server has stopped before the
        /// folder is removed.
        /// </summary>
        private readonly Task _listening;
        private readonly TcpClient _phone = new TcpClient();
        /// <summary>
        /// Wraps the phone's network stream and reads and writes framed TransferMessages, some
        /// followed by a payload.
        /// </summary>
        private readonly MessageStream _wire;

        public ShareServerTests()
        {
            var ip = IPAddress.Loopback;
            // Binding port 0 makes the OS pick a free port; the probe is stopped so the server can
            // bind that port.
            var probe = new TcpListener(ip, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _delegate = new ServerDelegate(_storage);
            _server = new LocalNetworkServer(ip, port, "desktop-uid", "bundle", _delegate);
            // The session id given here comes back in the server's Hello.
            _listening = _server.Listen("session-1");
            _phone.Connect(ip, port);
            // Bounds the socket's blocking reads to 10 seconds.
            _phone.ReceiveTimeout = 10000;
            _wire = new MessageStream(_phone.GetStream());
        }

        public void Dispose()
        {
            _phone.Dispose();
            _server.StopServer();
            // Waits at most 10 seconds; on timeout Wait returns false, but it rethrows if the
            // listen task faulted.
            _listening.Wait(10000);
            if (Directory.Exists(_storage))
            {
                Directory.Delete(_storage, true);
            }
        }

        [Fact]
        public async Task Files_sent_by_the_phone_land_in_the_storage_folder_and_only_there()
        {
            var names = new List<string>();
            var received = new List<string>();
            var allReceived = new TaskCompletionSource();
            // The handlers are attached before anything is sent, so no event is missed.
            _delegate.DeviceNameChanged += names.Add;
            _delegate.FileReceived += received.Add;
            _delegate.AllFilesReceived += () => allReceived.TrySetResult();

            // The server speaks first, and its Hello carries the session id and the desktop uid.
            var hello = await _wire.ReadAsync();
            Assert.Equal(TransferMessage.Hello, hello.Type);
            Assert.Equal("session-1", hello.Id);
            Assert.Equal("desktop-uid", hello.DesktopUid);

            byte[] first = Encoding.UTF8.GetBytes("first photo");
            byte[] second = Encoding.UTF8.GetBytes("second");
            // The phone's Hello carries its name, which raises DeviceNameChanged once.
            await _wire.WriteAsync(new TransferMessage { Type = TransferMessage.Hello, Name = "Pixel" });
            // The batch header announces two files for transfer t1, with a total size of 11 + 6 =
            // 17 bytes.
            await _wire.WriteAsync(new TransferMessage { Type = TransferMessage.Files, Id = "t1", FileCount = 2, Size = first.Length + second.Length });
            // A File message is followed by exactly Size payload bytes from the given stream.
            await _wire.WriteAsync(new TransferMessage { Type = TransferMessage.File, Id = "t1", Name = "IMG_1", Format = "jpg", Size = first.Length }, new MemoryStream(first));
            // A name that climbs out of the folder is cut to its file name.
            await _wire.WriteAsync(new TransferMessage { Type = TransferMessage.File, Id = "t1", Name = "../../escape", Format = "png", Size = second.Length }, new MemoryStream(second));

            // WhenAny against a 10-second delay; Same fails the test if the delay finished first.
            Assert.Same(allReceived.Task, await Task.WhenAny(allReceived.Task, Task.Delay(10000)));
            Assert.Equal(new[] { "Pixel" }, names);
            // Each stored path is the storage folder plus Name + "." + Format.
            Assert.Equal(new[] { Path.Combine(_storage, "IMG_1.jpg"), Path.Combine(_storage, "escape.png") }, received);
            Assert.Equal(first, File.ReadAllBytes(Path.Combine(_storage, "IMG_1.jpg")));
            Assert.Equal(second, File.ReadAllBytes(Path.Combine(_storage, "escape.png")));
            // Also checks the place the climbing name points to, two levels above the folder.
            Assert.False(File.Exists(Path.GetFullPath(Path.Combine(_storage, "../../escape.png"))));
        }

        [Fact]
        public async Task A_file_shared_to_the_phone_arrives_whole_and_an_aborted_transfer_sends_only_an_abort()
        {
            await _wire.ReadAsync(); // hello
            string path = Path.Combine(Path.GetTempPath(), "td-export-" + Guid.NewGuid().ToString("N") + ".jpg");
            // 200,000 bytes cycling through 0..255, so a dropped or shifted byte changes the
            // comparison.
            byte[] bytes = Enumerable.Range(0, 200_000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(path, bytes);
            try
            {
                // A share transfer's header comes as MirrorShare with a count of 1.
                var share = new MirroringTransfer("t2", new SendingFile("photo", "jpg", path, bytes.Length), isShare: true);
                bool completed = false;
                share.OnCompleted += _ => completed = true;

                await _server.Send(share);

                var header = await _wire.ReadAsync();
                Assert.Equal(TransferMessage.MirrorShare, header.Type);
                Assert.Equal(1, header.FileCount);
                var file = await _wire.ReadAsync();
                Assert.Equal((TransferMessage.File, "photo", "jpg", (long)bytes.Length), (file.Type, file.Name, file.Format, file.Size));
                var payload = new MemoryStream();
                // Reads exactly file.Size bytes after the File message.
                await _wire.ReadPayloadAsync(payload, file.Size);
                Assert.Equal(bytes, payload.ToArray());
                // OnCompleted has run by the time the whole payload has been read.
                Assert.True(completed);

                // Without isShare the header is a Files message, and Abort is called before Send.
                var aborted = new MirroringTransfer("t3", new SendingFile("photo", "jpg", path, bytes.Length));
                aborted.Abort();
                await _server.Send(aborted);

                Assert.Equal(TransferMessage.Files, (await _wire.ReadAsync()).Type);
                // After the header only an Abort for t3 arrives, with no File message.
                Assert.Equal((TransferMessage.Abort, "t3"), await _wire.ReadAsync() is var m ? (m.Type, m.Id) : default);
                Assert.False(aborted.IsCompleted);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
