using System.Runtime.CompilerServices;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Core.Settings;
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
        /// defaults, and the launch the main window then counts writes it whole again.
        /// </summary>
        [Fact]
        public void A_catalog_settings_file_that_cannot_be_read_gives_the_defaults()
        {
            using var session = new CatalogSession();
            var file = Path.Combine(session.Folder, "Settings", "DAMSettings.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{ not json");

            SettingsProvider.DAMSettings.Load();
            SettingsProvider.DAMSettings.LaunchNumber++;

            Assert.True(SettingsProvider.DAMSettings.IsFirstLaunch);
            Assert.Null(SettingsProvider.DAMSettings.LastCatalogPath);
            Assert.Contains("\"LaunchNumber\": 1", File.ReadAllText(file));
        }

        /// <summary>
        /// A project chosen in the open dialog goes to the open step as it is, but only image files
        /// join the catalog.
        /// </summary>
        [Fact]
        public async Task A_project_opened_from_the_open_dialog_does_not_join_the_catalog()
        {
            using var session = new CatalogSession();
            await session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "Catalog", "My.sydalin")));
            var dbManager = session.Container.Resolve<IDBManager>();
            var project = Path.Combine(session.WriteFiles("work", "Edited.sydalin"), "Edited.sydalin");
            var openStep = (SydalinOpenManager)RuntimeHelpers.GetUninitializedObject(typeof(SydalinOpenManager));

            // As the open dialog hands over its file: the open step, whose parts are not built
            // here, is reached with the project.
            await Assert.ThrowsAsync<NullReferenceException>(() => new OpenImagesModel(dbManager, openStep).OpenImagesAsync(new List<string> { project }));

            Assert.Empty(dbManager.Catalog.Images);
            Assert.Empty(dbManager.Catalog.OpenedImageGuids);
        }
    }
}
