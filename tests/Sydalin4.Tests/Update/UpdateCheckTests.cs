using System.Net;
using System.Net.Sockets;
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
            using var scope = new ContainerScope();
            scope.Container.RegisterInstance<IOnlineUrls>(new LocalUpdateServerUrls(root));

            var result = new TaskCompletionSource<bool>();
            var check = new CheckUpdateModel(new HttpRequestHelper(), new VersionHelper());
            check.CheckUpdateFinished = hasNewVersion => result.TrySetResult(hasNewVersion);

            Assert.True(result.Task.Wait(TimeSpan.FromSeconds(20)));
            Assert.True(serving.Wait(TimeSpan.FromSeconds(5)));
            return result.Task.Result;
        }
    }
}
