/*
 * These tests check three things: common settings round-trip through a settings folder, and a
 * malformed settings file makes Load return false; the LUT and light resource providers list only
 * what their folder yields; and a shop asset whose archive cannot be unpacked ends its download
 * without an exception escaping. Each test instance gets its own temp folder and a container scope
 * holding a test application info. Dispose releases both. The asset tests share BrokenAsset, which
 * builds a loader on an archiver that always throws and install info pointing at a local file.
 */
using System.IO.Abstractions;
using System.Reflection;
using Common.Core.Storages.Files;
using Common.Files.FileSystem;
using Common.Infrastructure.Interfaces;
using Common.Settings;
using Common.Web.DataModels.Assets;
using Common.Web.ExtensionsShop;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class SettingsAndArchiveTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps parallel tests apart. Only some tests create the folder,
        /// so Dispose checks that it exists before deleting it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ta-" + Guid.NewGuid().ToString("N"));
        private readonly ContainerScope _scope = new ContainerScope();

        public SettingsAndArchiveTests()
        {
            // The test application info goes into the scope's container before any test body runs.
            _scope.Container.RegisterInstance<IApplicationInfo>(new TestAppInfo());
        }

        public void Dispose()
        {
            _scope.Dispose();
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void Common_settings_saved_to_the_settings_folder_load_back_and_a_broken_file_is_refused()
        {
            var paths = FolderPaths.In(Path.Combine(_folder, "settings"));
            var fresh = new LoaderSettings(paths);
            // Nothing has been saved in this folder yet, so Load reports false.
            Assert.False(fresh.Load());

            var saved = new LoaderSettings(paths)
            {
                ShowImageInfo = false,
                LoadImageTasksCount = 3,
                PhotoshopPath = "C:\\PS\\photoshop.exe",
                FavoriteTools = new List<string> { "crop", "erase" },
                LastTechnicalAnalytics = new DateTime(2024, 5, 6, 7, 8, 9)
            };
            // The list is used as it comes on a new instance and gets its entry at index 0.
            saved.RecentFilterIdentifiers.Insert(0, "sky");
            saved.Save();

            var loaded = new LoaderSettings(paths);
            Assert.True(loaded.Load());
            Assert.False(loaded.ShowImageInfo);
            Assert.Equal(3, loaded.LoadImageTasksCount);
            Assert.Equal("C:\\PS\\photoshop.exe", loaded.PhotoshopPath);
            Assert.Equal(new[] { "crop", "erase" }, loaded.FavoriteTools);
            Assert.Equal(new[] { "sky" }, loaded.RecentFilterIdentifiers);
            Assert.Equal(saved.LastTechnicalAnalytics, loaded.LastTechnicalAnalytics);
            // This property was never set, so the check is that its starting value of 5 survives
            // the save and load.
            Assert.Equal(5, loaded.LastSelectedPresetGroupId);

            // The saved file is overwritten with truncated XML, and Load must report false.
            File.WriteAllText(Path.Combine(_folder, "settings", "CommonSettings.xml"), "<LoaderSettings><broken");
            Assert.False(new LoaderSettings(paths).Load());
        }

        [Fact]
        public void The_lut_resources_have_no_custom_folder_and_yield_an_empty_custom_list()
        {
            var lut = new LutResourcesProvider(FolderPaths.In(_folder));

            Assert.Empty(lut.GetCustomResources());
        }

        [Fact]
        public void The_light_textures_are_only_the_image_files_of_the_light_folder()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "glow.png"), "x");
            File.WriteAllText(Path.Combine(_folder, "notes.txt"), "x");

            var light = new LightResourcesProvider(FolderPaths.In(_folder));

            // notes.txt is in the same folder but is not listed, so only the image file counts.
            Assert.Equal(new[] { Path.Combine(_folder, "glow.png") }, light.GetResources().Select(r => r.FilePath));
        }

        /// <summary>An archive that cannot be unpacked.</summary>
        private class BrokenArchiver : IArchiver
        {
            /// <summary>
            /// Both members throw InvalidDataException, so any install stops at the unpacking step.
            /// </summary>
            public IDisposableDirectoryInfo ExtractToTempDirectory(string path) => throw new InvalidDataException("Broken archive");
            public IDirectoryInfo Extract(string path, string destinationPath) => throw new InvalidDataException("Broken archive");
        }

        /// <summary>A UI thread's context: posts run at once, and what they throw is kept.</summary>
        private class KeepingContext : SynchronizationContext
        {
            public List<Exception> Thrown { get; } = new List<Exception>();

            public override void Post(SendOrPostCallback d, object state)
            {
                // The context is made current while the callback runs, so continuations it
                // schedules are posted back here. The finally block restores the previous context.
                var previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    // The exception is kept rather than rethrown, so a test can assert that
                    // nothing reached this context.
                    Thrown.Add(e);
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }

        /// <summary>A shop loader whose one asset, a file here, cannot be unpacked.</summary>
        private (AssetsLoader Loader, AssetInstallInfo Info) BrokenAsset()
        {
            Directory.CreateDirectory(_folder);
            var source = Path.Combine(_folder, "asset.zip");
            File.WriteAllText(source, "not an archive");
            var loader = new AssetsLoader(new BrokenArchiver(), FolderPaths.In(Path.Combine(_folder, "assets")),
                DispatchProxy.Create<IAppSettings, Tools.ExportTests.NoSettings>(), null, null, null);
            // A file URI makes the download read the local non-archive file.
            return (loader, new AssetInstallInfo { Id = "1", Url = new Uri(source).AbsoluteUri, Type = "overlays", Page = "marketplace" });
        }

        [Fact]
        public async Task A_downloaded_asset_that_cannot_be_unpacked_ends_the_download_without_an_escaping_exception()
        {
            var (loader, info) = BrokenAsset();
            var context = new KeepingContext();
            var previous = SynchronizationContext.Current;
            // The install runs under the keeping context, so any exception that escapes to posted
            // work is recorded.
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                await loader.InstallAssetAsync(info);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            // The download flag must be cleared even though unpacking failed.
            Assert.False(loader.IsDownloadInProgress);
            Assert.Empty(context.Thrown);
        }

        [Fact]
        public async Task A_download_started_after_the_shop_discarded_one_being_installed_counts_as_in_progress()
        {
            var (loader, info) = BrokenAsset();

            // The shop closes while the first asset is being installed.
            Action<string> close = _ => loader.DiscardDownloads();
            // Discarding inside the finished event mimics the shop closing during the first
            // install. The handler is removed afterwards so it does not touch the second download.
            loader.AssetDownloadFinished += close;
            await loader.InstallAssetAsync(info);
            loader.AssetDownloadFinished -= close;

            var inProgress = new List<bool>();
            loader.AssetDownloadFinished += _ => inProgress.Add(loader.IsDownloadInProgress);
            await loader.InstallAssetAsync(info);

            // One finished event fires for the second download, and at that moment it still
            // counted as in progress, so the earlier discard did not carry over to it.
            Assert.Equal(new[] { true }, inProgress);
            Assert.False(loader.IsDownloadInProgress);
        }
    }
}
