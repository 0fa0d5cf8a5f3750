/*
 * Runs a local network server for a phone to connect to, and publishes a QR code for the link that
 * reaches it. StartConnect picks an address and a free port, starts a listen loop on the thread
 * pool and builds the QR code, asking a short-link service first and falling back to the plain
 * http address. While a device is connected, editor images are queued and sent as mirror frames,
 * files or the open image go out as transfers, and receive events from the server delegate are
 * raised again as this class's events. StopConnect tears the server down, and network address
 * changes run a connectivity check that stops or restarts the whole session.
 */
using Common.Core.Models.Image;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.Errors;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.ShareEvents;
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Models;
using static Common.Sharing.Events.Sharing;
using Common.Sharing.Models.Devices;
using Common.Web.Constants;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Sydalin.Share.Networking;
using Newtonsoft.Json;
using Prism.Events;
using QRCoder;
using QRCoder.Xaml;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.Sharing.Models
{
    public class DeviceModel : IDeviceModel
    {
        private readonly IHardwareHelper _hardwareHelper;
        /// <summary>
        /// Set while SendMirror drains the queue, so a second call returns at once instead of
        /// starting another send loop.
        /// </summary>
        private bool _isTransmittingMirror;
        /// <summary>
        /// Most recent editor image, queued again when the phone asks for mirroring or the user
        /// returns to the edit tab.
        /// </summary>
        private BitmapSource _lastBitmap;
        /// <summary>
        /// Frames waiting to be mirrored; SendMirror encodes only the frame that is last when
        /// dequeued and discards the ones before it.
        /// </summary>
        private readonly ConcurrentQueue<BitmapSource> _bitmapQueue = new ConcurrentQueue<BitmapSource>();
        /// <summary>
        /// Destination port of the address probe, and the server port when no local address was
        /// found.
        /// </summary>
        private const int DefaultPort = 65530;
        /// <summary>
        /// Only used to pick the outbound interface: connecting a UDP socket sends no packets but
        /// makes the OS choose a local address. Unset, the first live non-loopback IPv4 address
        /// of this machine is taken instead.
        /// </summary>
        private static string DefaultHost => NetworkSettings.ProbeHost;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Null until ServerLoop creates it, and null again after OnDisconnected.
        /// </summary>
        private LocalNetworkServer _server;
        /// <summary>
        /// Multi-file transfer in flight; CleanCurrentTransfer clears it when sending ends or
        /// fails.
        /// </summary>
        private SendingTransfer _currentTransfer;
        private ServerDelegate _serverDelegate;
        private readonly string _storagePath;
        /// <summary>
        /// Path the share command sends; while it is null the command cannot execute.
        /// </summary>
        private string _openImagePath;

        /// <summary>
        /// Set when the phone asks for a mirror share: the next SendFileToDeviceAsync sends only
        /// its first file as a mirroring transfer, and mirror frames hold back meanwhile.
        /// </summary>
        private bool _isMirrorShareRequested;
        /// <summary>
        /// Set by the phone's mirroring request and cleared on leaving the edit tab; frames go out
        /// only while this and IsDeviceConnected are both true.
        /// </summary>
        private bool _isMirroringRequested;
        private IPAddress _ip;
        private int _port;
        /// <summary>
        /// True from StartConnect until OnDisconnected; it makes ServerLoop listen again after each
        /// session and stops a second StartConnect from starting another loop.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// Link shown in the QR code; its MD5 hash is the ConnectionHash sent with analytics.
        /// </summary>
        private string _firebaseLink;
        /// <summary>
        /// Files finished in the current transfer, reported by the success analytics event.
        /// </summary>
        private int _filesSent;
        /// <summary>
        /// Files requested in the current transfer, reported by the aborted analytics event.
        /// </summary>
        private int _totalFilesToSend;
        private readonly IOnlineUrls _onlineUrls;
        private readonly ISpecialWebHelper _specialWebHelper;
        private readonly IEventAggregator _eventAggregator;
        private readonly IApplicationInfo _applicationInfo;
        /// <summary>
        /// Chooses which analytics event ServerLoop sends when Listen returns.
        /// </summary>
        private bool _isStoppedByUser;
        /// <summary>
        /// Mirroring happens only while the edit tab is shown; it starts true.
        /// </summary>
        private bool _isOnEditTab = true;
        /// <summary>
        /// Last result of the connectivity check; OnNetworkAddressChanged acts only when it flips.
        /// </summary>
        private bool _isPreviousStateOnline = true;

        public event Action<IImage> QrCodeChanged;
        public event Action DeviceDisconnected;
        public event Action<string> DeviceConnected;
        public event Action<string> FilesReceiveStart;
        public event Action<string> FileReceiveStart;
        public event Action<string> FileReceived;
        public event Action<string> FileSent;
        public event Action AllFilesReceived;
        public event Action FilesReceiveAborted;
        public event Action<bool> OnlineStatusChanged;

        public bool IsDeviceConnected { get; private set; }

        public bool IsOnline { get; private set; } = true;

        /// <summary>
        /// Follows the link stored by the latest GetQrCodeAsync.
        /// </summary>
        public string ConnectionHash => CryptHelper.GetMd5Hash(_firebaseLink);

        public DeviceModel(IDispatcher dispatcher, IPathsProvider pathsProvider, IHardwareHelper hardwareHelper,
                           IOnlineUrls onlineUrls, ISpecialWebHelper specialWebHelper, IEventAggregator eventAggregator,
                           IApplicationInfo applicationInfo)
        {
            _dispatcher = dispatcher;
            _storagePath = pathsProvider.GetDefaultShareStoragePath();
            _onlineUrls = onlineUrls;
            _specialWebHelper = specialWebHelper;
            _eventAggregator = eventAggregator;
            _applicationInfo = applicationInfo;
            _hardwareHelper = hardwareHelper;
            // Subscribing here keeps the newest image queued even before a server exists, ready
            // for the first mirroring request.
            _eventAggregator.GetEvent<GLImageControlImageChanged>().Subscribe(OnGLControlImageChanged);
            // The share command sends the image open in the editor to the connected phone.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
            // Binds the share command to this instance: executing it sends the open image, and it
            // can execute only while that path is known.
            var shareToDevice = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.ShareToDevice;
            shareToDevice.ActionExecute = () => SendFileToDeviceAsync(new[] { _openImagePath }).DontAwait();
            shareToDevice.FunctionCanExecute = () => _openImagePath != null;
            // Each address change checks connectivity again, which may stop or restart the server.
            NetworkChange.NetworkAddressChanged += (s, e) => OnNetworkAddressChanged();
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // Null when any step of the chain is null, which disables the share command.
            _openImagePath = document?.ImageStorage?.ImageInfo?.FileInfo?.FullName;
        }

        private void OnGLControlImageChanged(BitmapSource bitmap)
        {
            if (bitmap == null)
            {
                return;
            }

            // Without a server only the newest image is kept.
            if (_server == null)
            {
                _bitmapQueue.Clear();
                _bitmapQueue.Enqueue(bitmap);
                _lastBitmap = bitmap;
                return;
            }

            // While the server pauses mirroring, new images are dropped and _lastBitmap keeps its
            // old value.
            if (_server != null && _server.IsMirroringPaused)
            {
                return;
            }

            // When nobody receives frames, older ones are discarded so the queue holds only this
            // new one.
            if (!IsDeviceConnected || !_isMirroringRequested)
            {
                _bitmapQueue.Clear();
            }

            _bitmapQueue.Enqueue(bitmap);
            _lastBitmap = bitmap;
            // Not awaited; SendMirror returns at once if another send is in progress.
            SendMirror().DontAwait();
        }

        public void StartConnect()
        {
            // Address, port and listen loop are set up once per session; further calls only
            // rebuild the QR code.
            if (!_isStart)
            {
                _ip = GetIpAddress();
                // If no address was found, _ip is null and GetPort returns DefaultPort.
                _port = GetPort(_ip);
                _isStart = true;
                IsDeviceConnected = false;
                string desktopUid = _hardwareHelper.GetUserHID();
                string desktopBundleId = _applicationInfo.BundleIdStr;
                // The loop is not awaited, so StartConnect returns immediately.
                Task.Run(() => ServerLoop(_ip, _port, desktopUid, desktopBundleId)).DontAwait();
            }

            GetQrCodeAsync().DontAwait();
        }

        public void StopConnect(bool isStoppedByUser = false)
        {
            OnDisconnected(isStoppedByUser);
        }

        /// <summary>
        /// Either answers a pending mirror-share request with the first file, or wraps all files in
        /// one SendingTransfer. That transfer is built even with no device connected but sent only
        /// if one is; on every path the finally block drops it, sending a success analytics event
        /// if it completed.
        /// </summary>
        public async Task SendFileToDeviceAsync(IEnumerable<string> files)
        {
            try
            {
                // An empty sequence sends nothing.
                if (files.Any())
                {
                    if (_isMirrorShareRequested)
                    {
                        // Cleared before the await, so the next call sends a normal transfer.
                        _isMirrorShareRequested = false;
                        await SendMirrorShare(files.First());
                    }
                    else
                    {
                        var sendingFiles = new List<SendingFile>();

                        foreach (var file in files)
                        {
                            var fileInfo = new FileInfo(file);
                            // Example: C:\pics\cat.photo.png becomes name cat.photo and format
                            // png, with its byte length.
                            sendingFiles.Add(new SendingFile(GetSendingFileName(fileInfo.Name), fileInfo.Extension.Trim('.'), fileInfo.FullName, fileInfo.Length));
                        }

                        _currentTransfer = new SendingTransfer(Guid.NewGuid().ToString(), sendingFiles);
                        _currentTransfer.AllFilesSent += OnCurrentTransferCompleted;
                        _currentTransfer.FileSent += OnFileSent;
                        _totalFilesToSend = files.Count();
                        _filesSent = 0;

                        if (_server != null && IsDeviceConnected)
                        {
                            await _server.Send(_currentTransfer);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures such as a missing file or a name without a dot are only logged.
                Log.Warning(e);
            }
            finally
            {
                // Runs after success or failure, dropping the transfer reference.
                CleanCurrentTransfer();
            }
        }

        // Safe to call, when there is no current transfer.
        public void AbortCurrentTransfer()
        {
            _currentTransfer?.Abort();
            // Called from OnDisconnected, _isStart is already false, so that abort is not
            // reported.
            if (!_isStart)
            {
                return;
            }

            Analytics.Send(AnalyticsEventsEnum.ShareTransferAborted, (_totalFilesToSend, ConnectionHash));
        }

        public void OnFileSent(string fileSend)
        {
            // Counts each finished file for the success analytics event.
            _filesSent++;
            FileSent?.Invoke(fileSend);
        }

        private async Task GetQrCodeAsync()
        {
            // The short link embeds this machine's address and port; FreeContext lets the rest run
            // off the UI context. Without a short link the QR code carries that link itself.
            var connectionLink = new Uri($"http://{_ip}:{_port}");
            Uri link = await GetFirebaseLink(connectionLink).FreeContext() ?? connectionLink;
            // Stored before the code is drawn, so ConnectionHash matches the QR code shown.
            _firebaseLink = link.ToString();
            GetQrCode(link);
        }

        private static IPAddress GetIpAddress()
        {
            try
            {
                // Without a probe host, takes the first IPv4 address of the first interface that
                // is up and not loopback, in the order the OS lists them.
                if (string.IsNullOrEmpty(DefaultHost))
                {
                    return NetworkInterface.GetAllNetworkInterfaces()
                        .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                        .Select(a => a.Address)
                        .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                }

                using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP);
                socket?.Connect(DefaultHost, DefaultPort);
                return (socket?.LocalEndPoint as IPEndPoint)?.Address;
            }
            catch (Exception e)
            {
                // A failed probe connect ends here and the method returns null.
                Log.Warning(e);
            }

            return null;
        }

        private static int GetPort(IPAddress iPAddress)
        {
            if (iPAddress == null)
            {
                return DefaultPort;
            }

            // Binding to port 0 makes the OS choose a free port, which is read back and released
            // for the server to bind.
            TcpListener l = new TcpListener(iPAddress, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            return port;
        }

        private async Task ServerLoop(IPAddress ip, int port, string desktopUid, string desktopBundleId)
        {
            // Created on the loop's thread, so _server stays null until this runs.
            _serverDelegate = CreateServerDelegate();
            _server = new LocalNetworkServer(ip, port, desktopUid, desktopBundleId, _serverDelegate);
            _server.FilesReceivingStarted += OnFilesReceivingStarted;

            // Each pass waits in Listen for one session under a fresh id; when Listen returns, the
            // device counts as disconnected and the loop listens again until _isStart is cleared.
            while (_isStart)
            {
                string id = Guid.NewGuid().ToString();
                await _server.Listen(id);
                OnDeviceDisconnected();
                Analytics.Send(_isStoppedByUser ? AnalyticsEventsEnum.ShareStopped : AnalyticsEventsEnum.ShareStoppedByReceiverApp, ConnectionHash);
            }
        }

        private ServerDelegate CreateServerDelegate()
        {
            var serverDelegate = new ServerDelegate(_storagePath);
            // Each handler added here is removed in OnDisconnected; the two lists must stay in
            // step.
            serverDelegate.MirrorShareRequested += OnMirrorShareRequested;
            serverDelegate.DeviceNameChanged += OnDeviceNameChanged;
            serverDelegate.Disconnected += OnDeviceDisconnected;
            serverDelegate.FilesReceiveStart += OnFilesReceiveStart;
            serverDelegate.FileReceiveStart += OnFileReceiveStart;
            serverDelegate.FileReceived += OnFileReceived;
            serverDelegate.AllFilesReceived += OnAllFilesReceived;
            serverDelegate.FilesReceiveAborted += OnFilesReceiveAborted;
            serverDelegate.MirroringRequested += OnMirroringRequested;
            return serverDelegate;
        }

        private void OnMirroringRequested()
        {
            _isMirroringRequested = true;
            if (_lastBitmap != null)
            {
                // Queuing the last image gives the phone a frame at once, even if the editor has
                // not changed.
                _bitmapQueue.Enqueue(_lastBitmap);
            }
            SendMirror().DontAwait();
        }

        private void OnTabNavigated(NavigationToViewRightPanelEnum tab)
        {
            // Leaving the editor for the PDF or Cairo panel stops mirroring once; returning queues
            // the last image again.
            switch (tab)
            {
                case NavigationToViewRightPanelEnum.PDF:
                case NavigationToViewRightPanelEnum.Cairo:
                    if (_isOnEditTab)
                    {
                        _server?.StopMirror().DontAwait();
                        _isMirroringRequested = false;
                        _isOnEditTab = false;
                    }
                    break;

                case NavigationToViewRightPanelEnum.Edit:
                    _isOnEditTab = true;
                    // OnGLControlImageChanged ignores null; since leaving the tab cleared
                    // _isMirroringRequested, the frame waits in the queue until the phone asks for
                    // mirroring again.
                    OnGLControlImageChanged(_lastBitmap);
                    break;
            }
        }

        private async Task SendMirror()
        {
            if (!_isOnEditTab)
            {
                return;
            }

            if (!IsDeviceConnected || !_isMirroringRequested)
            {
                return;
            }

            // A pending mirror share comes first, and only one send loop runs at a time.
            if (_isTransmittingMirror || _isMirrorShareRequested || _server.IsMirroringPaused)
            {
                return;
            }

            _isTransmittingMirror = true;

            try
            {
                // Example: with three frames queued, the first two are dequeued and discarded and
                // only the third is sent; frames added during the await are taken by this same
                // loop.
                while (_bitmapQueue.TryDequeue(out var bitmap))
                {
                    if (_bitmapQueue.IsEmpty)
                    {
                        var frame = NativeImageCodec.CreateBitmapFrame(bitmap);
                        // The stream is rewound so sending starts at its first byte.
                        using var memStream = NativeImageCodec.SaveImageToStream(frame, false, 100);
                        memStream.Position = 0;

                        // The frame is named by the current tick count; no path is given since its
                        // data comes from the stream.
                        var file = new SendingFile(DateTime.Now.Ticks.ToString(), "jpg", "", memStream.Length);
                        var transfer = new MirroringTransfer(Guid.NewGuid().ToString(), file);
                        await _server.SendMirror(transfer, memStream);
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                _isTransmittingMirror = false;
            }
        }

        private async Task SendMirrorShare(string file)
        {
            var fileInfo = new FileInfo(file);
            var sendingFile = new SendingFile(GetSendingFileName(fileInfo.Name), fileInfo.Extension.Trim('.'), fileInfo.FullName, fileInfo.Length);
            var transfer = new MirroringTransfer(Guid.NewGuid().ToString(), sendingFile, true);

            // On completion the file is counted through OnFileSent, which raises FileSent with the
            // first file's id.
            transfer.OnCompleted += (t) =>
            {
                OnFileSent(t.Files.First().Id);
            };

            // Not kept in _currentTransfer, so no success analytics event is sent for it.
            await _server.Send(transfer);
        }

        private void OnFileReceived(string fileName)
        {
            FileReceived?.Invoke(fileName);
        }

        private void OnAllFilesReceived()
        {
            AllFilesReceived?.Invoke();
        }

        private void OnFilesReceiveAborted()
        {
            FilesReceiveAborted?.Invoke();
        }

        private void OnFilesReceiveStart(string path)
        {
            FilesReceiveStart?.Invoke(path);
        }

        private void OnFileReceiveStart(string path)
        {
            FileReceiveStart?.Invoke(path);
        }

        private void OnMirrorShareRequested()
        {
            // Set before the command runs, so SendFileToDeviceAsync takes the mirror-share branch
            // for the open image.
            _isMirrorShareRequested = true;
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.ShareToDevice.Execute();
            _eventAggregator.GetEvent<HideExportPopup>().Publish();
        }

        private void OnOnlineStatusChanged(bool isAvailable)
        {
            IsOnline = isAvailable;
            OnlineStatusChanged?.Invoke(isAvailable);
        }

        private void OnDeviceNameChanged(string deviceName)
        {
            // A reported device name is what marks the device as connected.
            IsDeviceConnected = true;
            // Tab navigation is followed only while connected; OnDeviceDisconnected unsubscribes
            // it.
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Subscribe(OnTabNavigated);
            // An earlier disconnect may have removed the image subscription, so it is restored
            // here.
            if (!_eventAggregator.GetEvent<GLImageControlImageChanged>().Contains(OnGLControlImageChanged))
            {
                _eventAggregator.GetEvent<GLImageControlImageChanged>().Subscribe(OnGLControlImageChanged);
            }
            // Raised through the dispatcher so listeners run on its thread.
            _dispatcher.Invoke(() => DeviceConnected?.Invoke(deviceName));
        }

        private void OnDisconnected(bool isStoppedByUser)
        {
            // Cleared first so ServerLoop exits after Listen returns instead of listening again.
            _isStart = false;
            _isStoppedByUser = isStoppedByUser;
            // The fields are cleared before teardown, so handlers running meanwhile see no server.
            var server = _server;
            var serverDelegate = _serverDelegate;
            _serverDelegate = null;
            _server = null;

            if (serverDelegate != null && server != null)
            {
                AbortCurrentTransfer();
                server.StopServer();
                server.FilesReceivingStarted -= OnFilesReceivingStarted;
                serverDelegate.MirrorShareRequested -= OnMirrorShareRequested;
                serverDelegate.DeviceNameChanged -= OnDeviceNameChanged;
                serverDelegate.Disconnected -= OnDeviceDisconnected;
                serverDelegate.FilesReceiveStart -= OnFilesReceiveStart;
                serverDelegate.FileReceiveStart -= OnFileReceiveStart;
                serverDelegate.FileReceived -= OnFileReceived;
                serverDelegate.AllFilesReceived -= OnAllFilesReceived;
                serverDelegate.FilesReceiveAborted -= OnFilesReceiveAborted;
                serverDelegate.MirroringRequested -= OnMirroringRequested;
            }

            // Runs even when no server existed; DeviceDisconnected is raised only if a device was
            // connected.
            OnDeviceDisconnected();
        }

        private void OnDeviceDisconnected()
        {
            if (IsDeviceConnected)
            {
                IsDeviceConnected = false;
                _dispatcher.Invoke(() => DeviceDisconnected?.Invoke());
            }

            // Images stop being queued until a device connects again.
            _eventAggregator.GetEvent<GLImageControlImageChanged>()?.Unsubscribe(OnGLControlImageChanged);
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Unsubscribe(OnTabNavigated);
        }

        private void GetQrCode(Uri uri)
        {
            if (uri == null)
            {
                return;
            }

            QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            // Error correction level Q lets the code still be read with about a quarter of it
            // damaged.
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(uri.ToString(), QRCoder.QRCodeGenerator.ECCLevel.Q, false);
            // QRCodeImage renders the bitmap later, on the dispatcher.
            QrCodeChanged?.Invoke(new QRCodeImage(qrCodeData, _dispatcher));
        }

        private string GetSendingFileName(string fileName)
        {
            // Removes the last extension: cat.photo.png gives cat.photo; a name with no dot makes
            // LastIndexOf return -1, and Remove then throws.
            return fileName.Remove(fileName.LastIndexOf("."));
        }

        private void OnCurrentTransferCompleted(SendingTransfer transfer)
        {
            CleanCurrentTransfer();
            // Unhooks both handlers so the finished transfer no longer calls back here.
            transfer.AllFilesSent -= OnCurrentTransferCompleted;
            transfer.FileSent -= OnFileSent;
        }

        private void OnFilesReceivingStarted(int fileCount)
        {
            Analytics.Send(AnalyticsEventsEnum.ShareTransferInitiated, (fileCount, ConnectionHash));
        }

        private void CleanCurrentTransfer()
        {
            if (_currentTransfer == null)
            {
                return;
            }

            // Only a completed transfer is reported; an aborted or failed one is dropped without
            // an event.
            if (_currentTransfer.IsCompleted)
            {
                Analytics.Send(AnalyticsEventsEnum.ShareTransferSuccess, (_filesSent, ConnectionHash));
            }
            _currentTransfer = null;
        }

        private async void OnNetworkAddressChanged()
        {
            // Async void because it handles an event; the check runs off the UI context.
            bool isCurrentStateOnline = await _specialWebHelper.IsOnlineAsync(_onlineUrls.EvderiaCom).FreeContext();
            // Acts only on a change: going offline stops the session, and coming back starts a new
            // one with a new address, port and QR code.
            if (_isPreviousStateOnline == isCurrentStateOnline)
            {
                return;
            }
            _isPreviousStateOnline = isCurrentStateOnline;

            if (!isCurrentStateOnline)
            {
                OnOnlineStatusChanged(false);
                StopConnect(false);
                return;
            }
            OnOnlineStatusChanged(true);
            StartConnect();
        }
        /// <summary>
        /// Asks the short-link service for a short link that points at the connection address.
        /// </summary>
        private static async Task<Uri> GetFirebaseLink(Uri connectionLink)
        {
            Uri result;
            try
            {
                using var httpClient = new HttpClient();
                string apiUrl = "https://firebasedynamiclinks.googleapis.com/v1/shortLinks";
                string apiKey = "YOUR_FIREBASE_API_KEY";
                string requestBody = JsonConvert.SerializeObject(new DynamicLinkRequest
                {
                    DynamicLinkInfo = new DynamicLinkInfo
                    {
                        DomainUriPrefix = new Uri("https://shareapp.example"),
                        Link = new UriBuilder(connectionLink)
                        {
                            Query = "ofl=https://www.vendor.example"
                        }.Uri,
                        AndroidInfo = new AndroidInfo
                        {
                            AndroidPackageName = "com.example.shareapp"
                        },
                        IosInfo = new IosInfo
                        {
                            IosBundleId = "com.example.shareapp",
                            IosAppStoreId = "YOUR_APP_STORE_ID"
                        },
                        DesktopInfo = new DesktopInfo
                        {
                            DesktopFallbackLink = "https://www.vendor.example"
                        }
                    }
                });
                Log.Info("Firebase request body = " + requestBody);

                // The key goes in the query string of the request.
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, apiUrl + "?key=" + apiKey)
                {
                    Content = new StringContent(requestBody)
                };
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                HttpResponseMessage response = await httpClient.SendAsync(request);
                string responseBody = await response.Content.ReadAsStringAsync();
                Log.Info("Firebase response data = " + responseBody);

                var dynamicLinkResult = JsonConvert.DeserializeObject<DynamicLinkResult>(responseBody);
                // A missing or failed response leaves ShortLink null, and any exception also
                // yields null; the QR code then carries the connection link.
                result = dynamicLinkResult.ShortLink;
            }
            catch
            {
                result = null;
            }

            return result;
        }
    }
}
