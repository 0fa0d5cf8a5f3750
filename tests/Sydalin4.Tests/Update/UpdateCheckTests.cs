/*
 * Runs a local HttpListener as the update server, on a free loopback port, and points the online
 * URLs at it through the container. CheckAgainstServerAnswering serves the version and installer
 * documents and reports whether CheckUpdateModel finds a newer version.
 * DownloadFromServerAnswering also serves installer bytes, or a 404 when given none, and reports
 * what HttpRequestHelper's download returned. The test methods switch IOContainer to a child
 * container that holds the test's registrations, and switch it back afterwards.
 */
using System.Net;
using System.Net.Sockets;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Update.Helpers;
using Common.Update.Models;
using Unity;

namespace Sydalin4.Tests.Update
{
    public class UpdateCheckTests
    {
        /// <summary>
        /// Keeps the other URLs and returns the local server root as UpdateServer.
        /// </summary>
        private class LocalUpdateServerUrls : Sydalin4OnlineUrls
        {
            public LocalUpdateServerUrls(string updateServer) => UpdateServer = updateServer;

            public override string UpdateServer { get; }
        }

        [Fact]
        public void A_newer_version_on_the_update_server_is_offered_and_the_same_version_is_not()
        {
            var current = new VersionHelper().GetApplicationVersion();
            Assert.True(CheckAgainstServerAnswering("999.0.0.0"));
            Assert.False(CheckAgainstServerAnswering(current));
        }

        [Fact]
        public void A_failed_installer_download_counts_as_failed_even_with_an_older_installer_on_disk()
        {
            var folder = Path.Combine(Path.GetTempPath(), "tu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A stale installer is placed where the download writes, to show that its presence
            // does not count as success.
            var installer = Path.Combine(folder, new Sydalin4OnlineUrls().UpdateInstaller);
            File.WriteAllText(installer, "older installer");
            using var container = TestProgram.Container.CreateChildContainer();
            container.RegisterInstance(Sydalin4.Tests.Web.FolderPaths.In(folder));
            // Code that resolves through IOContainer now finds this folder; the finally block
            // points it back at the shared container.
            IOContainer.Init(container);
            try
            {
                // With no bytes the installer URL answers 404, so the result is false even though
                // a file is on disk.
                Assert.False(DownloadFromServerAnswering(container, null));
                var bytes = Enumerable.Range(0, 10_000).Select(i => (byte)i).ToArray();
                Assert.True(DownloadFromServerAnswering(container, bytes));
                // The successful download replaces the older content with the 10,000 served bytes.
                Assert.Equal(bytes, File.ReadAllBytes(installer));
            }
            finally
            {
                IOContainer.Init(TestProgram.Container);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The update dialog's download: the installer the update server names, or a 404 without one.
        /// </summary>
        private static bool DownloadFromServerAnswering(IUnityContainer container, byte[] installer)
        {
            // Port 0 picks a free port, which is then released for HttpListener to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var root = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            // The loop is not awaited and runs until the listener is disposed at the end of the
            // method.
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    // "/" answers with the version document, "/installer" with the installer
                    // document, and any other path with the installer bytes, or null for a 404.
                    var body = context.Request.Url.AbsolutePath switch
                    {
                        "/" => System.Text.Encoding.UTF8.GetBytes($"<AppInstallInfo><Version>999.0.0.0</Version><InstallerInfoUrl>{root}installer</InstallerInfoUrl></AppInstallInfo>"),
                        "/installer" => System.Text.Encoding.UTF8.GetBytes($"<InstallerInfo><InstallerUrl>{root}setup.exe</InstallerUrl></InstallerInfo>"),
                        _ => installer
                    };
                    if (body == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.ContentLength64 = body.Length;
                        // A HEAD request gets only the length and no body.
                        if (context.Request.HttpMethod != "HEAD")
                        {
                            context.Response.OutputStream.Write(body);
                        }
                    }

                    context.Response.Close();
                }
            });
            // Registered in the container that IOContainer was pointed at, so the helper reads
            // this server root.
            container.RegisterInstance<IOnlineUrls>(new LocalUpdateServerUrls(root));

            var result = new TaskCompletionSource<bool>();
            var download = new HttpRequestHelper { LoadingFinished = loaded => result.TrySetResult(loaded) };
            // Reads the version document from "/" before the download starts.
            Assert.Equal("999.0.0.0", download.GetActualVersion());
            download.DownloadApplicationAsync();

            // The download reports through LoadingFinished; a 20-second bound keeps a stalled
            // download from hanging the test.
            Assert.True(result.Task.Wait(TimeSpan.FromSeconds(20)));
            return result.Task.Result;
        }

        private static bool CheckAgainstServerAnswering(string version)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var root = $"http://127.0.0.1:{port}/";
            using var server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            var serving = Task.Run(async () =>
            {
                // Serves exactly two requests: the version document, then the installer document.
                for (var i = 0; i < 2; i++)
                {
                    var context = await server.GetContextAsync();
                    var body = context.Request.Url.AbsolutePath == "/installer"
                        ? $"<InstallerInfo><InstallerUrl>{root}setup.exe</InstallerUrl></InstallerInfo>"
                        : $"<AppInstallInfo><Version>{version}</Version><InstallerInfoUrl>{root}installer</InstallerInfoUrl></AppInstallInfo>";
                    var bytes = System.Text.Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes);
                    context.Response.Close();
                }
            });
            // The scope points IOContainer at a child container until the method returns, so this
            // registration goes away with it.
            using var scope = new ContainerScope();
            scope.Container.RegisterInstance<IOnlineUrls>(new LocalUpdateServerUrls(root));

            var result = new TaskCompletionSource<bool>();
            var check = new CheckUpdateModel(new HttpRequestHelper(), new VersionHelper());
            // The callback completes the result with the check's answer.
            check.CheckUpdateFinished = hasNewVersion => result.TrySetResult(hasNewVersion);

            Assert.True(result.Task.Wait(TimeSpan.FromSeconds(20)));
            // The serving task ends only after both requests, so this confirms the check fetched
            // both documents.
            Assert.True(serving.Wait(TimeSpan.FromSeconds(5)));
            return result.Task.Result;
        }
    }
}
