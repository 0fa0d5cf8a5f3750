using System.Reflection;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Infrastructure.Enums.Import;
using Sydalin4.ViewModels;

namespace Sydalin4.Tests.Catalog
{
    public class OnboardingTests
    {
        [Fact]
        public async Task The_first_run_goes_to_onboarding_only_while_the_catalog_has_no_photos_folders_or_collections()
        {
            using var session = new CatalogSession();
            var container = session.Resolve();
            await container.InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "Catalog", "My.sydalin")));
            var check = typeof(MainWindowViewModel).GetMethod("CheckOnboardingNeeded", BindingFlags.NonPublic | BindingFlags.Instance);
            // The constructor resolves ShortcutsViewModel (properties of WPF types) and InitializeAsync
            // creates the WPF MainContentView before this check; the check reads no field.
            var viewModel = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(MainWindowViewModel));

            Assert.True((bool)check.Invoke(viewModel, new object[] { container }));

            // A folder without photos is already content of the catalog.
            await container.FolderImporter.AddNewFolderAsync(session.WriteFiles("Empty"), null,
                ImportImageActionType.Add, OrganizeFoldersType.ByOriginalFolders, false);
            Assert.False(container.ImagesManager.HasImages());
            Assert.False((bool)check.Invoke(viewModel, new object[] { container }));
        }
    }
}
