using System.IO.Abstractions;
using System.IO.Compression;
using Common.Files.FileSystem;
using Common.Infrastructure.Interfaces;
using Common.Settings;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class SettingsAndArchiveTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ta-" + Guid.NewGuid().ToString("N"));
        private readonly ContainerScope _scope = new ContainerScope();

        public SettingsAndArchiveTests()
        {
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
            Assert.False(fresh.Load());

            var saved = new LoaderSettings(paths)
            {
                ShowImageInfo = false,
                LoadImageTasksCount = 3,
                PhotoshopPath = "C:\\PS\\photoshop.exe",
                FavoriteTools = new List<string> { "crop", "erase" },
                LastTechnicalAnalytics = new DateTime(2024, 5, 6, 7, 8, 9)
            };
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
            Assert.Equal(5, loaded.LastSelectedPresetGroupId);

            File.WriteAllText(Path.Combine(_folder, "settings", "CommonSettings.xml"), "<LoaderSettings><broken");
            Assert.False(new LoaderSettings(paths).Load());
        }

        [Fact]
        public void The_zip_archiver_extracts_into_the_destination_but_refuses_an_entry_that_climbs_out()
        {
            var archiver = new ZipArchiver(new FileSystem(), FolderPaths.In(_folder));
            var destination = Path.Combine(_folder, "out");
            Directory.CreateDirectory(destination);

            var good = MakeZip("good.zip", "pack/", "pack/readme.txt");
            var extracted = archiver.Extract(good, destination);
            Assert.Equal(Path.Combine(destination, "pack"), extracted.FullName.TrimEnd(Path.DirectorySeparatorChar));
            Assert.True(File.Exists(Path.Combine(destination, "pack", "readme.txt")));

            var victim = Path.Combine(_folder, "outside");
            Directory.CreateDirectory(victim);
            var evil = MakeZip("evil.zip", "../outside/", "../outside/x.txt");
            Assert.Null(archiver.Extract(evil, destination));
            Assert.True(Directory.Exists(victim));
            Assert.False(File.Exists(Path.Combine(victim, "x.txt")));

            Assert.Null(archiver.Extract(good, ""));
            using (var temp = archiver.ExtractToTempDirectory(good))
            {
                Assert.True(File.Exists(Path.Combine(temp.DirectoryInfo.FullName, "pack", "readme.txt")));
            }
        }

        // The archiver takes the first entry, the top folder, as the folder it returns.
        private string MakeZip(string name, string folder, string file)
        {
            var path = Path.Combine(_folder, name);
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            zip.CreateEntry(folder);
            using var writer = new StreamWriter(zip.CreateEntry(file).Open());
            writer.Write("data");
            return path;
        }
    }
}
