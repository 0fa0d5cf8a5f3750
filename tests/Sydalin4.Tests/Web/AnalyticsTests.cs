/*
 * Checks that analytics events reach a local HTTP listener as signed form posts, that turning
 * analytics off suppresses everything except the tracking-off record, and that only a validating
 * answer counts as sent. The constructor registers the helpers and installer settings in a
 * container scope, with settings kept in a scratch folder. Serve starts a listener on a free
 * loopback port and registers its address as the statistics URL, so each test calls it before
 * sending. The listener records every request and answers with a fixed body, then completes
 * Server.Requests once it goes idle. Dispose ends the scope and then removes the scratch folder.
 */
using Common.Web.DataModels;
using System.Net;
using System.Net.Sockets;
using System.Web;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Special;
using Common.Settings;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class AnalyticsTests : IDisposable
    {
        /// <summary>
        /// Overrides only StatisticEvents, so every other address keeps its Sydalin4OnlineUrls
        /// value while events go to the local listener.
        /// </summary>
        private class LocalStatisticsUrls : Sydalin4OnlineUrls
        {
            public LocalStatisticsUrls(string statisticEvents) => StatisticEvents = statisticEvents;

            public override string StatisticEvents { get; }
        }

        /// <summary>
        /// The answer the tests treat as acceptance; the last test shows that another status, a
        /// non-zero result, non-JSON or an empty body all give false.
        /// </summary>
        private const string Validated = "{\"status\":\"success\",\"result\":0}";

        /// <summary>
        /// One folder per test instance keeps each test's installer settings apart; Dispose deletes
        /// it recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ta-" + Guid.NewGuid().ToString("N"));
        private readonly ContainerScope _scope = new ContainerScope();
        /// <summary>
        /// Kept so a test can change IsAnalyticsDisabled on the same instance the container hands
        /// out.
        /// </summary>
        private readonly InstallerSettings _installerSettings;

        // Registered as BaseInjectionModel does (singletons of the real helpers); the licence checker
        // as the program's LicenseChecker with no user, the installer settings in a scratch folder.
        public AnalyticsTests()
        {
            var container = _scope.Container;
            container.RegisterInstance<IApplicationInfo>(new TestAppInfo());
            container.RegisterSingleton<IHardwareHelper, HardwareHelper>();
            // FolderPaths.In answers every path with the scratch folder, so any file the settings
            // write lands there.
            _installerSettings = new InstallerSettings(FolderPaths.In(_folder));
            container.RegisterInstance<IInstallerSettings>(_installerSettings);
            container.RegisterSingleton<IAnalyticsHelper, AnalyticsHelper>();
            // A fresh UserData with no signed-in user; the first test accordingly expects isTrial
            // to be "1".
            container.RegisterInstance<ILicenseChecker>(new LicenseChecker(null, new Sydalin4OnlineUrls(), new UserData()));
        }

        public void Dispose()
        {
            _scope.Dispose();
            // The check is needed because the folder exists only if the settings wrote something.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public async Task An_event_is_posted_to_the_statistics_url_as_a_signed_form_with_its_record()
        {
            var server = Serve(Validated);

            // The third argument becomes Photo_id; the null second argument is expected to leave
            // Label empty.
            Assert.True(await Analytics.SendAsync(AnalyticsEventsEnum.TopmenuAddFolder, null, "photo 7"));

            // Requests completes only after the server has been idle for half a second, and the
            // ten-second WaitAsync bounds a hang.
            var request = await server.Requests.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Single(request);
            var (method, contentType, sessionId, body) = request[0];
            Assert.Equal("POST", method);
            Assert.Equal("application/x-www-form-urlencoded", contentType);
            // The Session-Id header must be 32 lower-case hex digits.
            Assert.Matches("^[0-9a-f]{32}$", sessionId);

            var form = HttpUtility.ParseQueryString(body);
            Assert.Equal("Edit Image Screen", form["Screen"]);
            Assert.Equal("Topbar_Menu", form["Category"]);
            Assert.Equal("Add folder", form["Action"]);
            Assert.Equal("", form["Label"]);
            Assert.Equal(((int)BundleIdEnum.Sydalin4).ToString(), form["Bundle_id"]);
            // UID and CID both carry the hardware helper's user id.
            Assert.Equal(_scope.Container.Resolve<IHardwareHelper>().GetUserHID(), form["UID"]);
            Assert.Equal(form["UID"], form["CID"]);
            Assert.Matches("^[0-9]{14}$", form["Date"]);
            Assert.Equal("photo 7", form["Photo_id"]);
            Assert.Equal("1", form["isTrial"]);
            // The md5 field must equal the MD5 of every other value in form order followed by the
            // shared key, recomputed by SignatureTests.Md5OfValues.
            Assert.Equal(SignatureTests.Md5OfValues(form), form["md5"]);
        }

        [Fact]
        public async Task The_starts_language_start_up_time_and_photo_count_are_posted_as_the_launch_records()
        {
            var server = Serve(Validated);

            // As ApplicationBase and MainWindowViewModel send them.
            Assert.True(await Analytics.SendAsync(AnalyticsEventsEnum.Language, "de-DE"));
            // 4200.7 ms is expected as Value "4200", so the fraction is cut off rather than
            // rounded to 4201.
            Assert.True(await Analytics.SendAsync(AnalyticsEventsEnum.AppStartUp, TimeSpan.FromMilliseconds(4200.7)));
            Assert.True(await Analytics.SendAsync(AnalyticsEventsEnum.QuantityOfPhotosInCatalog, 37));

            // The forms keep arrival order because the listener appends each request in turn and
            // the three sends are awaited one after another.
            var forms = (await server.Requests.Task.WaitAsync(TimeSpan.FromSeconds(10))).Select(r => HttpUtility.ParseQueryString(r.Body)).ToList();
            Assert.Equal(new[] { "Locale at launch", "Launch End", "Image in library" }, forms.Select(f => f["Action"]));
            Assert.Equal(new[] { "de-DE", "Time", "Quantity" }, forms.Select(f => f["Label"]));
            // The Language event carries "de-DE" as its Label and sends no Value field, which
            // ParseQueryString reports as null.
            Assert.Equal(new[] { null, "4200", "37" }, forms.Select(f => f["Value"]));
            Assert.All(forms, f => Assert.Equal("At Launch", f["Category"]));
        }

        [Fact]
        public async Task With_analytics_disabled_nothing_is_sent_except_the_record_that_tracking_was_switched_off()
        {
            // Set on the registered instance before any send, so the helper sees analytics as off.
            _installerSettings.IsAnalyticsDisabled = true;
            var server = Serve(Validated);

            // An ordinary event returns false and must not reach the server.
            Assert.False(await Analytics.SendAsync(AnalyticsEventsEnum.TopmenuAddFolder));
            // The AnalyticsSetting record with false is still posted, as Action "Tracking" with
            // Label "Off".
            Assert.True(await Analytics.SendAsync(AnalyticsEventsEnum.AnalyticsSetting, false));

            // Assert.Single proves that only the tracking record arrived.
            var requests = await server.Requests.Task.WaitAsync(TimeSpan.FromSeconds(10));
            var form = HttpUtility.ParseQueryString(Assert.Single(requests).Body);
            Assert.Equal("Tracking", form["Action"]);
            Assert.Equal("Off", form["Label"]);
            // A new InstallerSettings over the same folder reads the flag back, so the switch was
            // saved to disk and not only held in memory.
            Assert.True(new InstallerSettings(FolderPaths.In(_folder)).IsAnalyticsDisabled);
        }

        [Fact]
        public async Task Only_an_answer_that_validates_the_request_counts_as_sent()
        {
            // Each answer gets its own server on a new port, and registering it replaces the
            // previous URL.
            foreach (var answer in new[] { "{\"status\":\"error\",\"result\":0}", "{\"status\":\"success\",\"result\":6}", "not json", "" })
            {
                var server = Serve(answer);
                Assert.False(await Analytics.SendAsync(AnalyticsEventsEnum.TopmenuImportImages));
                // The request did arrive, so the false result comes from the answer and not from a
                // failed post.
                Assert.Single(await server.Requests.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            }

            // Nobody listening: the failed connection is reported as not sent, not thrown.
            _scope.Container.RegisterInstance<IOnlineUrls>(new LocalStatisticsUrls($"http://127.0.0.1:{FreePort()}/app/events"));
            Assert.False(await Analytics.SendAsync(AnalyticsEventsEnum.TopmenuImportImages));
        }

        /// <summary>
        /// One received request: the HTTP method, the content type, the Session-Id header and the
        /// body as text.
        /// </summary>
        private record Request(string Method, string ContentType, string SessionId, string Body);

        /// <summary>
        /// Requests is completed once, with every request received, when the listener loop ends.
        /// </summary>
        private class Server
        {
            public TaskCompletionSource<List<Request>> Requests { get; } = new TaskCompletionSource<List<Request>>();
        }

        /// <summary>
        /// A local statistics server that answers every request with the given body and stops itself
        /// half a second after the last one; the requests it got complete Requests.
        /// </summary>
        private Server Serve(string answer)
        {
            // The prefix covers every path under the root, so the "app/events" address registered
            // below is served by this listener.
            var root = $"http://127.0.0.1:{FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            var server = new Server();
            _ = Task.Run(async () =>
            {
                var requests = new List<Request>();
                // Hard limit of ten seconds after the server starts, whatever arrives.
                var stopAt = DateTime.UtcNow.AddSeconds(10);
                try
                {
                    while (DateTime.UtcNow < stopAt)
                    {
                        var next = listener.GetContextAsync();
                        // Before the first request the loop waits out the rest of the ten seconds;
                        // after one it waits only 500 ms. For example, three sends each arriving
                        // within half a second of the previous end up in one list, and a longer
                        // gap ends the loop.
                        var wait = requests.Count == 0 ? stopAt - DateTime.UtcNow : TimeSpan.FromMilliseconds(500);
                        // When the delay wins, the pending GetContextAsync is abandoned; closing
                        // the listener in finally ends it.
                        if (await Task.WhenAny(next, Task.Delay(wait)) != next)
                        {
                            break;
                        }

                        var context = await next;
                        // The body is read in full before the reply, so it is captured even if the
                        // client closes early.
                        using (var reader = new StreamReader(context.Request.InputStream))
                        {
                            requests.Add(new Request(context.Request.HttpMethod, context.Request.ContentType,
                                context.Request.Headers["Session-Id"], reader.ReadToEnd()));
                        }

                        var bytes = System.Text.Encoding.UTF8.GetBytes(answer);
                        context.Response.OutputStream.Write(bytes);
                        // Close sends the answer and ends the response, which lets the client's
                        // request finish.
                        context.Response.Close();
                    }
                }
                finally
                {
                    // Runs even if the loop throws, so the test receives the list instead of
                    // timing out; TrySetResult ignores a second completion.
                    listener.Close();
                    server.Requests.TrySetResult(requests);
                }
            });
            _scope.Container.RegisterInstance<IOnlineUrls>(new LocalStatisticsUrls(root + "app/events"));
            return server;
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port; the probe is stopped so the port can
            // be bound by the caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
