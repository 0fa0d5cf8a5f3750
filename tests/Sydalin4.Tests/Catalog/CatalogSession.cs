using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.ApplicationEnvironment;
using MiplWrapper;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Core.Storages;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// One run of the program's catalog side: the registrations of AppInjectionModel (standalone,
    /// no profiling) and L4InjectionModel, and the EXIF reader and paths of BaseInjectionModel, in a
    /// child of the program container, with the catalog settings in a temp folder.
    /// </summary>
    internal sealed class CatalogSession : IDisposable
    {
        private readonly IDAMSettings _previousSettings = SettingsProvider.DAMSettings;

        public string Folder { get; }
        public IUnityContainer Container { get; private set; }

        public CatalogSession()
        {
            Folder = Directory.CreateTempSubdirectory("sydalin-tc-").FullName;
            SettingsProvider.DAMSettings = new DAMSettings(Path.Combine(Folder, "Settings", "DAMSettings.json"));
            Restart();
        }

        /// <summary>A new program run: fresh singletons, the same files on disk.</summary>
        public void Restart()
        {
            Container = TestProgram.Container.CreateChildContainer();
            Container.RegisterSingleton<IImagesManager, ImagesManager>();
            Container.RegisterSingleton<IDBManager, DBManager>();
            Container.RegisterSingleton<DBContext>();
            Container.RegisterSingleton<INodeManager, NodeManager>();
            Container.RegisterSingleton<IFolderImporter, FolderImporter>();
            Container.RegisterSingleton<GalleryManager>();
            Container.RegisterSingleton<BlackListManager>();
            Container.RegisterSingleton<DAMContainer>();
            Container.RegisterSingleton<DAMStorage>();
            Container.RegisterFactory<IDispatcher>(_ => null);
            Container.RegisterType<IExifLoader, ExifLoader>();
            Container.RegisterType<IMiplExifReader, MiplExifReader>();
            Container.RegisterInstance<IPathsProvider>(new DAMPathsProvider("Sydalin4"));
        }

        public DAMContainer Resolve() => Container.Resolve<DAMContainer>();

        /// <summary>Writes small files with the given names into a new folder and returns its path.</summary>
        public string WriteFiles(string folderName, params string[] names)
        {
            var folder = Path.Combine(Folder, folderName);
            Directory.CreateDirectory(folder);
            foreach (var name in names)
            {
                File.WriteAllBytes(Path.Combine(folder, name), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            }
            return folder;
        }

        public void Dispose()
        {
            SettingsProvider.DAMSettings = _previousSettings;
            Directory.Delete(Folder, true);
        }
    }
}
