/*
 * Runs the catalog end to end through the container a CatalogSession supplies. OpenAsync registers
 * a fresh command mediator, swaps the preview manager and open-images model for null factories,
 * initialises the managers on c.sydalin in the session folder and loads the nodes. Each test then
 * imports folders through the folder importer and drives the gallery view model, the DAMStorage
 * selection and the mediator's commands. Where a test checks persistence, it restarts the session
 * and initialises a second container on the same file, then reads the saved catalog through
 * IDBManager. Navigation is a process-wide singleton, so tests that show a module reset it in
 * finally.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.ImportImagesDialog;
using Sydalin.DAM.ImportImagesDialog.ViewModels;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.Enums.Import;
using Sydalin4.Gallery.ViewModels;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// The catalog's work as the program joins it: the catalog commands answered by the managers the
    /// catalog container makes, the gallery over the node manager and the selection storage, and the
    /// import dialog's view model. The gallery reads no previews here (they are WPF bitmaps) and opens
    /// nothing in the editor.
    /// </summary>
    public class GalleryTests
    {
        /// <summary>
        /// Returns the initialised container together with the mediator container, because the
        /// tests execute commands on that same instance.
        /// </summary>
        private static async Task<(DAMContainer, IDAMCommandMediatorContainer)> OpenAsync(CatalogSession session)
        {
            var commands = new DAMCommandMediatorContainer();
            // Registered with the shared CommandMediatorContainer singleton before the container
            // is resolved, replacing whatever an earlier test registered.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
            // Null factories mean that anything resolved with these dependencies receives null
            // rather than a constructed preview manager or open-images model.
            session.Container.RegisterFactory<IPreviewManager>(_ => null);
            session.Container.RegisterFactory<OpenImagesModel>(_ => null);
            var container = session.Resolve();
            // A file given as the path creator's last argument is used as is (see StartTests), so
            // the catalog always lands at c.sydalin in the session folder, the same file a restart
            // reopens.
            await container.InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "c.sydalin")));
            // Only this first open loads the nodes that the gallery lists. The reopen steps skip
            // it because they read the catalog only through IDBManager.
            await container.NodeManager.InitNodesAsync();
            return (container, commands);
        }

        /// <summary>
        /// Single throws if no image or more than one image has the name, so each test's file names
        /// must be unique within the node shown.
        /// </summary>
        private static GalleryImageViewModel Image(GalleryViewModel gallery, string name) => gallery.Images.Single(x => x.FileName == name);

        /// <summary>
        /// Gallery nodes are either folder view models or collection models. Any other node type
        /// makes the cast throw.
        /// </summary>
        private static string NodeName(object node) => node is NodeItemViewModel folder ? folder.Name : ((CollectionNodeModel)node).Name;

        /// <summary>The gallery's commands act only while a gallery module is shown.</summary>
        private static void ShowModule(NavigationToViewEnum module) => NavigationManager.Instance.NavigateToModule(module);

        [Fact]
        public async Task Two_folders_are_imported_two_images_rated_and_flagged_found_by_search_and_read_back_after_reopening()
        {
            // Disposing the session at the end of the method removes the files written for this
            // run.
            using var session = new CatalogSession();
            var (container, commands) = await OpenAsync(session);
            // Given no file names, this makes a folder that imports as a node with no images. The
            // count of three below therefore comes from Beach alone.
            var empty = session.WriteFiles("Empty");
            var beach = session.WriteFiles("Beach", "sun1.jpg", "sun2.jpg", "dog.jpg");
            try
            {
                // Shown before any command runs. The finally resets the singleton so later tests
                // start with no module shown.
                ShowModule(NavigationToViewEnum.GalleryView);
                var gallery = session.Container.Resolve<GalleryViewModel>();

                // The add-folder command's dialog offers the catalog's folders with the current one
                // (all photos) chosen and imports through the program's folder importer.
                var dialog = session.Container.Resolve<ImportDialog>().CreateViewModel();
                // The dialog's defaults are used unchanged below, so both folders are imported
                // under All Photos.
                Assert.Equal("All Photos", dialog.SelectedFolder.Name);
                foreach (var folder in new[] { empty, beach })
                {
                    // Each folder is imported with the dialog's current choices, in the order
                    // Empty then Beach.
                    await container.FolderImporter.AddNewFolderAsync(folder, dialog.SelectedFolder.Folder,
                        dialog.SelectedImportImageActionType, dialog.SelectedOrganizeFoldersType, dialog.IsIncludeSubfolders);
                }
                // The default node comes first, then the folders in import order. Nodes[2] is
                // Beach and Nodes[1] is Empty.
                Assert.Equal(new[] { "All Photos", "Empty", "Beach" }, gallery.Nodes.Select(NodeName));
                // The default node is still chosen, so the gallery lists every imported image.
                Assert.Equal(3, gallery.Images.Count);

                // A click on one image and a control-click on another, as the list reports them.
                gallery.SelectedNode = gallery.Nodes[2];
                // The order copies the list's reports: select, then make current, then add a
                // second image to the selection without moving the current image.
                Image(gallery, "sun1.jpg").IsSelected = true;
                gallery.CurrentImage = Image(gallery, "sun1.jpg");
                Image(gallery, "sun2.jpg").IsSelected = true;
                var storage = session.Container.Resolve<DAMStorage>();
                // SelectedModel follows the current image (sun1), while SelectedModels holds both
                // selected images. Order() is applied because the storage's order is not part of
                // the check.
                Assert.Equal("sun1.jpg", storage.SelectedModel.GetFileName());
                Assert.Equal(new[] { "sun1.jpg", "sun2.jpg" }, storage.SelectedModels.Select(x => x.GetFileName()).Order());

                // The attribute commands act on every selected model, not only the current one.
                // sun2 gets rating 4 although sun1 is current, and dog keeps 0.
                commands.AttributesCommands.SetRating.ToDelegateCommand(4).Execute();
                commands.AttributesCommands.SetFlag.ToDelegateCommand(ImageFlagType.Flagged).Execute();
                commands.AttributesCommands.SetColor.ToDelegateCommand(ImageColorType.Red).Execute();
                Assert.Equal(4, Image(gallery, "sun2.jpg").Rating);
                Assert.Equal(ImageFlagType.Flagged, Image(gallery, "sun2.jpg").FlagType);
                Assert.Equal(0, Image(gallery, "dog.jpg").Rating);

                // The query "SUN" finds both sun files but not dog.jpg, so the match ignores case.
                // The second output is discarded.
                var found = session.Container.Resolve<SearchManager>().RequestSearch("SUN", out _);
                Assert.Equal(new[] { "sun1.jpg", "sun2.jpg" }, found.Select(x => x.Name).Order());
                // The Empty folder is chosen so that opening the result has to switch nodes.
                gallery.SelectedNode = gallery.Nodes[1];
                Assert.Empty(gallery.Images);
                // Opening a result selects the folder that holds the image, makes the image
                // current and leaves it as the only selection, replacing the earlier pair.
                found.Single(x => x.Name == "sun2.jpg").PerformAction();
                Assert.Equal("Beach", NodeName(gallery.SelectedNode));
                Assert.Equal("sun2.jpg", gallery.CurrentImage.FileName);
                Assert.Equal(new[] { "sun2.jpg" }, storage.SelectedModels.Select(x => x.GetFileName()));

                // The second container is initialised on the same c.sydalin without loading nodes.
                // Only the stored catalog is read back.
                session.Restart();
                var reopened = session.Resolve();
                await reopened.InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                    Path.Combine(session.Folder, "c.sydalin")));
                var images = session.Container.Resolve<IDBManager>().Catalog.Images.OrderBy(x => x.GetFileName()).ToList();
                Assert.Equal(new[] { "dog.jpg", "sun1.jpg", "sun2.jpg" }, images.Select(x => x.GetFileName()));
                // Ordered by file name as dog, sun1, sun2: only the two images that were selected
                // carry the rating, the flag and the red colour.
                Assert.Equal(new[] { 0, 4, 4 }, images.Select(x => x.Rating));
                Assert.Equal(new[] { ImageFlagType.Nothing, ImageFlagType.Flagged, ImageFlagType.Flagged }, images.Select(x => x.FlagType));
                Assert.Equal(new[] { ImageColorType.Nothing, ImageColorType.Red, ImageColorType.Red }, images.Select(x => x.ColorType));
            }
            finally
            {
                // Runs even when an assertion fails, because NavigationManager is shared by every
                // test in the process.
                NavigationManager.Instance.ResetNavigation();
            }
        }

        [Fact]
        public async Task Navigation_moves_by_rows_and_pages_within_the_images_and_only_while_the_gallery_is_shown()
        {
            using var session = new CatalogSession();
            var (container, commands) = await OpenAsync(session);
            // A null parent imports the folder at the top level. Subfolders are not included.
            await container.FolderImporter.AddNewFolderAsync(session.WriteFiles("Roll", "a.jpg", "b.jpg", "c.jpg", "d.jpg", "e.jpg"),
                null, ImportImageActionType.Add, OrganizeFoldersType.ByOriginalFolders, false);
            var gallery = session.Container.Resolve<GalleryViewModel>();
            // A 2×2 grid makes a page of four images. The five images sit as rows [0,1], [2,3] and
            // [4].
            gallery.ColumnsCount = 2;
            gallery.RowsCount = 2;
            var steps = commands.GalleryCommands;
            try
            {
                // While Develop is shown, both commands leave the current image null and the
                // selection empty.
                ShowModule(NavigationToViewEnum.Develop);
                steps.NavigateToNextImage.Execute();
                steps.SelectAll.Execute();
                Assert.Null(gallery.CurrentImage);
                Assert.Empty(session.Container.Resolve<DAMStorage>().SelectedModels);

                ShowModule(NavigationToViewEnum.GalleryView);
                var visited = new List<int>();
                foreach (var step in new[] { steps.NavigateToNextImage, steps.NavigateToLowerImage, steps.NavigateToLastInRowImage,
                             steps.NavigateToPageDownImage, steps.NavigateToUpperImage, steps.NavigateToFirstInRowImage,
                             steps.NavigateToPageUpImage, steps.NavigateToLastImage, steps.NavigateToPreviousImage, steps.NavigateToFirstImage })
                {
                    step.Execute();
                    visited.Add(gallery.Images.IndexOf(gallery.CurrentImage));
                    // Every navigation step leaves exactly the current image selected.
                    Assert.Equal(new[] { gallery.CurrentImage.Model }, session.Container.Resolve<DAMStorage>().SelectedModels);
                }
                // Trace: Next from none goes to 0; Lower goes to 2; LastInRow to 3; PageDown to 4
                // (3+4 is past the end and clamps); Upper to 2; FirstInRow stays at 2; PageUp to 0
                // (2−4 clamps); Last to 4; Previous to 3; First to 0.
                Assert.Equal(new[] { 0, 2, 3, 4, 2, 2, 0, 4, 3, 0 }, visited);

                steps.SelectAll.Execute();
                Assert.Equal(5, session.Container.Resolve<DAMStorage>().SelectedModels.Count);
                steps.DeselectAll.Execute();
                Assert.Empty(session.Container.Resolve<DAMStorage>().SelectedModels);
            }
            finally
            {
                NavigationManager.Instance.ResetNavigation();
            }
        }

        [Fact]
        public async Task A_collection_holds_the_chosen_images_and_loses_those_removed_while_it_is_shown_ratings_step_within_five_stars()
        {
            using var session = new CatalogSession();
            var (container, commands) = await OpenAsync(session);
            await container.FolderImporter.AddNewFolderAsync(session.WriteFiles("Roll", "a.jpg", "b.jpg", "c.jpg"),
                null, ImportImageActionType.Add, OrganizeFoldersType.ByOriginalFolders, false);
            var gallery = session.Container.Resolve<GalleryViewModel>();
            // Two images are selected and none is made current. Creating the collection uses this
            // selection.
            Image(gallery, "a.jpg").IsSelected = true;
            Image(gallery, "b.jpg").IsSelected = true;
            var nodes = commands.NodeCommands;

            nodes.CreateCollection.Execute();
            // Removal cannot execute while a folder node, not a collection, is shown.
            Assert.False(nodes.RemoveFromCollection.CanExecute());
            // The new collection is appended as the last node, with a numbered default name.
            gallery.SelectedNode = gallery.Nodes.Last();
            Assert.Equal("Collection 1", NodeName(gallery.SelectedNode));
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, gallery.Images.Select(x => x.FileName).Order());

            // Only a.jpg is left selected, so removal takes a.jpg out of the collection and b.jpg
            // stays.
            Image(gallery, "b.jpg").IsSelected = false;
            nodes.RemoveFromCollection.Execute();
            Assert.Equal("b.jpg", Assert.Single(gallery.Images).FileName);

            gallery.Images.Single().IsSelected = true;
            var attributes = commands.AttributesCommands;
            // Rating steps clamp to 0..5. From 4, two increases give 5 then stay at 5. From 1, two
            // decreases give 0 then stay at 0.
            attributes.SetRating.Execute(4);
            attributes.IncreaseCommand.Execute();
            attributes.IncreaseCommand.Execute();
            Assert.Equal(5, gallery.Images.Single().Rating);
            attributes.SetRating.Execute(1);
            attributes.DecreaseCommand.Execute();
            attributes.DecreaseCommand.Execute();
            Assert.Equal(0, gallery.Images.Single().Rating);
            // With the rating already 0, this command sets the Rejected flag.
            attributes.RejectOrSubtractCommand.Execute();
            Assert.Equal(ImageFlagType.Rejected, gallery.Images.Single().FlagType);

            session.Restart();
            await session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "c.sydalin")));
            var catalog = session.Container.Resolve<IDBManager>().Catalog;
            var collection = Assert.Single(catalog.Collections);
            // The reopened catalog holds one collection with exactly one guid, and that guid
            // resolves to b.jpg.
            Assert.Equal("b.jpg", catalog.Images.Single(x => x.Guid == Assert.Single(collection.ImageGuids)).GetFileName());
        }
    }
}
