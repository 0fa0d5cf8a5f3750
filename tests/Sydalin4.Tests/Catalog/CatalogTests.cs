/*
 * Runs the catalog through its main paths on real temp files. The tests create and reopen a
 * catalog, import a folder with and without copying, import the same folder twice, and switch to a
 * new catalog through the command mediator, including a switch that fails. Each test opens a
 * CatalogSession, initializes the DAM container's managers with a catalog path, then checks the
 * images, the nodes and the stored last catalog path.
 */
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Enums.Import;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    public class CatalogTests
    {
        /// <summary>
        /// Only the catalog path varies; the two null arguments stay unset in every test.
        /// </summary>
        private static CatalogPathCreator PathCreator(string path = null) =>
            new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null, path);

        [Fact]
        public async Task FolderOfImagesIsCatalogedAndKeptAfterReopening()
        {
            using var session = new CatalogSession();
            // The Catalog subfolder does not exist yet; initializing must create it together with
            // the file.
            var catalogPath = Path.Combine(session.Folder, "Catalog", "My.sydalin");
            // Of the four files, the three image names count, whatever the letter case of their
            // extension; the text file is left out.
            var folder = session.WriteFiles("Trip", "a.jpg", "b.PNG", "c.CRW", "notes.txt");

            var container = session.Resolve();
            await container.InitManagersAsync(PathCreator(catalogPath));
            Assert.True(File.Exists(catalogPath));
            Assert.False(container.ImagesManager.HasImages());
            Assert.False(container.NodeManager.HasNodes());

            await container.FolderImporter.AddNewFolderAsync(folder, null, ImportImageActionType.Add,
                OrganizeFoldersType.ByOriginalFolders, false);
            Assert.Equal(3, container.ImagesManager.GetTotalImagesCount());
            Assert.True(container.NodeManager.HasNodes());
            Assert.False(container.NodeManager.HasCollections());

            // Fresh singletons over the same disk, so everything after this must come from the
            // saved catalog file.
            session.Restart();
            var reopened = session.Resolve();
            await reopened.InitManagersAsync(PathCreator(catalogPath));
            // Nodes are loaded by this separate call after the managers are up.
            await reopened.NodeManager.InitNodesAsync();

            Assert.Equal(catalogPath, SettingsProvider.DAMSettings.LastCatalogPath);
            Assert.Equal(3, reopened.ImagesManager.GetTotalImagesCount());
            // Of the three images, only the .CRW one counts as raw.
            Assert.Equal("c.CRW", session.Container.Resolve<IDBManager>().Catalog.Images.Single(i => i.IsRaw).GetFileName());
            var node = Assert.Single(reopened.NodeManager.RootFolder.Children);
            Assert.Equal("Trip", node.Name);
            Assert.Same(reopened.NodeManager.RootFolder, node.Parent);
            // After reopening, the root folder is the current node.
            Assert.Same(reopened.NodeManager.RootFolder, reopened.NodeManager.CurrentNode);
            Assert.False(reopened.NodeManager.HasCollections());
        }

        [Fact]
        public async Task AddingAFolderAgainAddsNoDuplicatesAndSubfoldersBecomeChildNodes()
        {
            using var session = new CatalogSession();
            var folder = session.WriteFiles("Trip", "a.jpg", "b.jpg");
            session.WriteFiles(Path.Combine("Trip", "Day2"), "c.jpg");
            var container = session.Resolve();
            await container.InitManagersAsync(PathCreator(Path.Combine(session.Folder, "c.sydalin")));

            await container.FolderImporter.AddNewFolderAsync(folder, null, ImportImageActionType.Add,
                OrganizeFoldersType.ByOriginalFolders, false);
            // The same folder is added again, this time with the last flag set, and still no
            // duplicates may appear.
            await container.FolderImporter.AddNewFolderAsync(folder, null, ImportImageActionType.Add,
                OrganizeFoldersType.ByOriginalFolders, true);

            // Three images: a and b in Trip and c in Day2, each counted once.
            Assert.Equal(3, container.ImagesManager.GetTotalImagesCount());
            var trip = Assert.Single(container.NodeManager.RootFolder.Children);
            Assert.Equal("Day2", Assert.Single(trip.Children).Name);
        }

        [Fact]
        public async Task CopyImportPutsTheFilesIntoTheTargetNodesFolderAndLeavesTheSource()
        {
            using var session = new CatalogSession();
            // An empty folder that becomes the library node the copied files go into.
            var library = session.WriteFiles("Library");
            var source = session.WriteFiles("Card", "a.jpg", "b.jpg", "c.jpg");
            var container = session.Resolve();
            await container.InitManagersAsync(PathCreator(Path.Combine(session.Folder, "c.sydalin")));
            await container.FolderImporter.AddNewFolderAsync(library, null, ImportImageActionType.Add,
                OrganizeFoldersType.ByOriginalFolders, false);
            var target = container.NodeManager.RootFolder.Children.Single();

            // A copy import with that node as the target.
            await container.FolderImporter.AddNewFolderAsync(source, target, ImportImageActionType.Copy,
                OrganizeFoldersType.ByOriginalFolders, false);

            // The files land in a new Card folder inside the library, named after the source
            // folder, while the three originals stay in the source.
            Assert.Equal(3, Directory.GetFiles(Path.Combine(library, "Card")).Length);
            Assert.Equal(3, Directory.GetFiles(source).Length);
            Assert.Equal("Card", Assert.Single(target.Children).Name);
            // Only the three copies are in the catalog, since the empty library folder added none.
            Assert.Equal(3, container.ImagesManager.GetTotalImagesCount());
        }
    
        [Fact]
        public async Task NewCatalogCommandOpensTheChosenCatalogAtOnce()
        {
            using var session = new CatalogSession();
            // The mediator container is a static instance, so each test that uses the commands
            // registers the DAM mediators itself.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            var container = session.Resolve();
            await container.InitManagersAsync(PathCreator(Path.Combine(session.Folder, "first.sydalin")));
            await container.FolderImporter.AddNewFolderAsync(session.WriteFiles("Trip", "a.jpg"), null,
                ImportImageActionType.Add, OrganizeFoldersType.ByOriginalFolders, false);
            // The New folder does not exist yet.
            var chosen = Path.Combine(session.Folder, "New", "second.sydalin");

            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>()
                .DamFilesCommands.NewCatalog.Execute(chosen);

            Assert.True(File.Exists(chosen));
            Assert.Equal(chosen, SettingsProvider.DAMSettings.LastCatalogPath);
            // The same container now shows the new, empty catalog, so the switch took effect at
            // once without a restart.
            Assert.False(container.ImagesManager.HasImages());
            Assert.False(container.NodeManager.HasNodes());
        }

        [Fact]
        public async Task ARefusedCatalogChangeKeepsTheOpenCatalog()
        {
            using var session = new CatalogSession();
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            var first = Path.Combine(session.Folder, "first.sydalin");
            var container = session.Resolve();
            await container.InitManagersAsync(PathCreator(first));
            await container.FolderImporter.AddNewFolderAsync(session.WriteFiles("Trip", "a.jpg"), null,
                ImportImageActionType.Add, OrganizeFoldersType.ByOriginalFolders, false);
            // A folder can't be made under a file.
            var refused = Path.Combine(first, "second.sydalin");

            // ThrowsAny accepts any IOException subtype that the failed folder creation raises.
            Assert.ThrowsAny<IOException>(() => CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>()
                .DamFilesCommands.NewCatalog.Execute(refused));

            // The open database and the stored last path both still point to the first catalog,
            // and its images remain.
            Assert.Equal(first, session.Container.Resolve<IDBManager>().CatalogFilePath);
            Assert.Equal(first, SettingsProvider.DAMSettings.LastCatalogPath);
            Assert.True(container.ImagesManager.HasImages());
        }
    }
}
