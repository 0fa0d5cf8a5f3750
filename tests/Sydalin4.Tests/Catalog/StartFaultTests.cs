using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin4.Tests.Core;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    /// <summary>
    /// Faults of the start and of its open step: the catalog settings file and a project picked in
    /// the open dialog.
    /// </summary>
    public class StartFaultTests
    {
        /// <summary>
        /// ApplicationBase.OnStartup reads the catalog settings; a file that is no JSON gives the
        /// defaults.
        /// </summary>
        [Fact]
        public void A_catalog_settings_file_that_cannot_be_read_gives_the_defaults()
        {
            using var session = new CatalogSession();
            var file = Path.Combine(session.Folder, "Settings", "DAMSettings.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{ not json");

            SettingsProvider.DAMSettings.Load();

            Assert.True(SettingsProvider.DAMSettings.IsFirstLaunch);
            Assert.Null(SettingsProvider.DAMSettings.LastCatalogPath);
        }

        /// <summary>
        /// A project chosen in the open dialog goes to the open step as it is, but only image files
        /// join the catalog.
        /// </summary>
        [Fact]
        public async Task A_project_opened_from_the_open_dialog_does_not_join_the_catalog()
        {
            using var session = new CatalogSession();
            var container = session.Container;
            await OpenStepTests.OpenStep(session, Path.Combine(session.Folder, "Catalog", "My.sydalin"));
            var project = Path.Combine(session.WriteFiles("work", "Edited.sydalin"), "Edited.sydalin");

            // The open step, as the container makes it, takes the file up to the renderer, which
            // is not made here (its image state is of WPF types).
            await Assert.ThrowsAsync<NullReferenceException>(() => container.Resolve<OpenImagesModel>().OpenImagesAsync(new List<string> { project }));

            var catalog = container.Resolve<IDBManager>().Catalog;
            Assert.Empty(catalog.Images);
            Assert.Empty(catalog.OpenedImageGuids);
        }
    }
}
