using System.IO.Abstractions;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Common.Infrastructure.Interfaces;
using Common.Files.FileSystem;
using Common.Web.DataModels.Assets;
using Common.Web.Enums;
using Common.Web.ExtensionsShop;
using Common.Web.Interfaces;
using Sydalin.DAM.Core.Providers;

namespace Sydalin4.Tests.Web
{
    public class AssetsTests : IDisposable
    {
        /// <summary>The shop's installed-assets record (no part builds one): it keeps each install it is told of.</summary>
        public class InstalledAssets : DispatchProxy
        {
            public List<(string Id, string Identifier)> Installed { get; } = new();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == nameof(IExtensionsManager.UpdateInstalledAssetAsync))
                {
                    Installed.Add((((AssetInstallInfo)args[0]).Id, (string)args[1]));
                }

                return targetMethod.ReturnType == typeof(Task) ? Task.CompletedTask : null;
            }
        }

        /// <summary>The program's app settings as far as assets go: it sets no asset archive extension (AppSettings itself loads WPF).</summary>
        public class AssetSettings : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args) => null;
        }

        // The program's paths provider under a scratch application name (its data folder holds the assets).
        private readonly DAMPathsProvider _paths = new DAMPathsProvider("Sydalin4-tj17-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_paths.GetDataFolderPath()))
            {
                Directory.Delete(_paths.GetDataFolderPath(), true);
            }
        }

        [Fact]
        public async Task A_shop_asset_is_downloaded_and_unpacked_into_its_folder_and_a_failed_download_leaves_nothing()
        {
            var root = Serve(Zip(("pack/", null), ("pack/config.json", "{\"identifier\":\"sky-1\",\"type\":\"sky\"}"), ("pack/sky.jpg", "jpg")));
            var installed = DispatchProxy.Create<IExtensionsManager, InstalledAssets>();
            var loader = new AssetsLoader(new ZipArchiver(new FileSystem(), _paths), _paths, DispatchProxy.Create<IAppSettings, AssetSettings>(), installed, null, null);
            var finished = new List<string>();
            var loaded = new TaskCompletionSource<(AssetWebType, AssetWebPage)>(TaskCreationOptions.RunContinuationsAsynchronously);
            var failed = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            loader.AssetDownloadFinished += finished.Add;
            loader.AssetLoaded += (type, page) => loaded.TrySetResult((type, page));
            loader.AssetDownloadFailed += id => failed.TrySetResult(id);

            await loader.InstallAssetAsync(new AssetInstallInfo { Id = "7", Url = root + "sky.zip", Type = "skies", Page = "membership" });

            Assert.Equal((AssetWebType.Skies, AssetWebPage.XMembership), await loaded.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "{\"AssetId\":\"7\"}" }, finished);
            Assert.Equal(new[] { ("7", "sky-1") }, ((InstalledAssets)(object)installed).Installed);
            var skies = _paths.GetXMembershipSkiesFolderPath();
            Assert.Equal("jpg", File.ReadAllText(Path.Combine(skies, "pack", "sky.jpg")));
            Assert.Empty(Directory.GetFiles(skies));
            Assert.True(SpinWait.SpinUntil(() => !loader.IsDownloadInProgress, 5000));

            // A download the server refuses is reported failed for its id and leaves no file in the purchased folder
            // (the WebException itself also escapes InstallAssetAsync; the shop hears of the failure by the event).
            await Record.ExceptionAsync(() => loader.InstallAssetAsync(new AssetInstallInfo { Id = "8", Url = root + "missing", Type = "overlays", Page = "marketplace" }));
            Assert.Equal("8", await failed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Empty(Directory.GetFileSystemEntries(_paths.GetPurchasedOverlaysFolderPath()));
            Assert.Single(finished);
            Assert.Single(((InstalledAssets)(object)installed).Installed);
            Assert.True(SpinWait.SpinUntil(() => !loader.IsDownloadInProgress, 5000));
        }

        /// <summary>A local shop server: /sky.zip gets the archive, anything else 404; it stops itself after two requests or ten seconds.</summary>
        private static string Serve(byte[] archive)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var root = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            _ = Task.Run(async () =>
            {
                try
                {
                    for (var i = 0; i < 2; i++)
                    {
                        var context = await listener.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
                        if (context.Request.Url!.AbsolutePath == "/sky.zip")
                        {
                            context.Response.OutputStream.Write(archive);
                        }
                        else
                        {
                            context.Response.StatusCode = 404;
                        }

                        context.Response.Close();
                    }
                }
                finally
                {
                    listener.Close();
                }
            });
            return root;
        }

        private static byte[] Zip(params (string Name, string Text)[] entries)
        {
            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (var (name, text) in entries)
                {
                    var entry = zip.CreateEntry(name);
                    if (text != null)
                    {
                        using var writer = new StreamWriter(entry.Open());
                        writer.Write(text);
                    }
                }
            }

            return stream.ToArray();
        }
    }
}
