/*
 * Checks that the info panel model receives the pixel size and camera model of catalog images,
 * once after a folder import and once after opening files from the open dialog. Both tests write a
 * tiny PNG and a tiny JPEG into a temp catalog session and let the catalog take them in. They then
 * publish selection events as the gallery does and record every image the panel reports.
 */
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Info.Models;
using Sydalin.DAM.Infrastructure.Enums.Import;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    public class CatalogImageDataTests
    {
        // A 3 x 2 PNG (its header only) and a JPEG whose EXIF names the camera model "Model X".
        private static readonly byte[] Png = Convert.FromHexString("89504E470D0A1A0A0000000D49484452000000030000000208020000001216F14D0000000049454E44AE426082");
        private static readonly byte[] Jpeg = Convert.FromHexString("FFD8FFE1002A45786966000049492A0008000000010010010200080000001A000000000000004D6F64656C205800FFD9");

        [Fact]
        public async Task The_info_panel_is_given_the_pixel_size_and_the_camera_of_an_imported_image()
        {
            using var session = new CatalogSession();
            // No names are passed, so this only creates the empty folder for the two files below.
            var folder = session.WriteFiles("Trip");
            File.WriteAllBytes(Path.Combine(folder, "small.png"), Png);
            File.WriteAllBytes(Path.Combine(folder, "camera.jpg"), Jpeg);
            var container = session.Resolve();
            await container.InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null, Path.Combine(session.Folder, "c.sydalin")));
            // The managers must be initialized before the import can add images to the catalog.
            await container.FolderImporter.AddNewFolderAsync(folder, null, ImportImageActionType.Add, OrganizeFoldersType.ByOriginalFolders, false);

            // The info panel's model, fed as the gallery feeds it.
            var events = TestProgram.NewEventAggregator();
            var shown = new List<IDAMImageModel>();
            var panel = new InfoModel(events);
            panel.CurrentImageChanged += shown.Add;
            var images = session.Container.Resolve<IDBManager>().Catalog.Images;
            // Single throws unless exactly one catalog image has that file name.
            void Select(string name) => events.GetEvent<SelectedImageModelChanged>()
                .Publish(new SelectedImageChangedParameters(images.Single(i => i.GetFileName() == name)));

            Select("small.png");
            Select("camera.jpg");
            // Each selection reached the panel once and in order: the PNG first, then the JPEG.
            Assert.Equal((3, 2), (shown[0].Width, shown[0].Height));
            Assert.Equal("Model X", shown[1].ImageAttributesModel.CameraModel);
            // Keeps the panel reachable until the asserts are done, so its handlers are not
            // collected while events are published.
            GC.KeepAlive(panel);
        }

        /// <summary>
        /// Images chosen in the open dialog join the catalog as imported ones do, and the first is
        /// selected. The open step that then renders it is not built here.
        /// </summary>
        [Fact]
        public async Task The_info_panel_is_given_the_pixel_size_and_the_camera_of_an_image_opened_from_the_open_dialog()
        {
            using var session = new CatalogSession();
            var folder = session.WriteFiles("Desk");
            var small = Path.Combine(folder, "small.png");
            var camera = Path.Combine(folder, "camera.jpg");
            File.WriteAllBytes(small, Png);
            File.WriteAllBytes(camera, Jpeg);
            await session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null, Path.Combine(session.Folder, "c.sydalin")));
            // The open manager resolves to null for this session.
            session.Container.RegisterFactory<SydalinOpenManager>(_ => null);
            var events = TestProgram.NewEventAggregator();
            using var scope = new ContainerScope();
            // The scope's container gets the test's aggregator, so what the open step publishes
            // reaches this panel.
            scope.Container.RegisterInstance(events);
            var shown = new List<IDAMImageModel>();
            var panel = new InfoModel(events);
            panel.CurrentImageChanged += shown.Add;

            // Opening is expected to end with a NullReferenceException; the checks below cover
            // what it had done before that.
            await Assert.ThrowsAsync<NullReferenceException>(() =>
                session.Container.Resolve<OpenImagesModel>().OpenImagesAsync(new List<string> { small, camera }));

            // Only the first opened image was selected, so the panel heard just the PNG.
            Assert.Equal((3, 2), (shown.Single().Width, shown.Single().Height));
            var images = session.Container.Resolve<IDBManager>().Catalog.Images;
            // The JPEG's camera still reached the catalog, read from its EXIF.
            Assert.Equal("Model X", images.Single(i => i.GetFileName() == "camera.jpg").ImageAttributesModel.CameraModel);
            GC.KeepAlive(panel);
        }
    }
}
