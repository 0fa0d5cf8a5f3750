/*
 * Builds a catalog of one imported folder and drives SearchViewModel over SearchManager instances
 * made fresh from the container's DB and node managers. The recent-results list read through a new
 * manager, and again after a restart and a reopen of c.sydalin, must therefore come from the
 * catalog rather than from the first manager. The tests cover the list's order, its limit of five,
 * duplicate handling, pruning of images no longer in the catalog, and clearing.
 */
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Providers;
using Sydalin.DAM.Infrastructure.Enums.Import;
using Sydalin.DAM.Search.ViewModels;
using Unity;

namespace Sydalin4.Tests.Catalog
{
    public class SearchTests
    {
        /// <summary>
        /// The files are written before the container is resolved and are imported as a top-level
        /// folder. Nodes are not loaded because search reads the catalog.
        /// </summary>
        private static async Task<DAMContainer> OpenWithImagesAsync(CatalogSession session, params string[] names)
        {
            var folder = session.WriteFiles("Beach", names);
            var container = session.Resolve();
            await container.InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "c.sydalin")));
            await container.FolderImporter.AddNewFolderAsync(folder, null, ImportImageActionType.Add,
                OrganizeFoldersType.ByOriginalFolders, false);
            return container;
        }

        /// <summary>
        /// A new manager per call, so that no result list held by an earlier instance can answer.
        /// </summary>
        private static SearchManager NewSearchManager(CatalogSession session) =>
            new SearchManager(session.Container.Resolve<IDBManager>(), session.Container.Resolve<INodeManager>());

        [Fact]
        public async Task OpenedResultsBecomeRecentNewestFirstWithoutRepeatsAtMostFiveAndAreSaved()
        {
            using var session = new CatalogSession();
            await OpenWithImagesAsync(session, "a1.jpg", "a2.jpg", "a3.jpg", "a4.jpg", "a5.jpg", "a6.jpg");
            var viewModel = new SearchViewModel(NewSearchManager(session));

            // Trace: a1 to a6 leave a6, a5, a4, a3, a2, because a1 drops out at five entries.
            // Opening a4 again moves it to the front instead of adding a repeat, giving a4, a6,
            // a5, a3, a2.
            foreach (var name in new[] { "a1", "a2", "a3", "a4", "a5", "a6", "a4" })
            {
                viewModel.Query = name;
                // Each query matches exactly one image, so Single also checks that the search
                // finds it.
                viewModel.GoToSearchResultCommand.Execute(viewModel.Results.Single());
            }

            // After a result is opened, the query is cleared and the view switches to recent
            // searches.
            Assert.Equal(string.Empty, viewModel.Query);
            Assert.True(viewModel.ShowRecentSearches);
            var saved = NewSearchManager(session).GetLastSearchResults().Select(r => r.Name);
            Assert.Equal(new[] { "a4.jpg", "a6.jpg", "a5.jpg", "a3.jpg", "a2.jpg" }, saved);

            session.Restart();
            await session.Resolve().InitManagersAsync(new CatalogPathCreator(new DAMPathsProvider("Sydalin4"), null, null,
                Path.Combine(session.Folder, "c.sydalin")));
            Assert.Equal(saved, NewSearchManager(session).GetLastSearchResults().Select(r => r.Name));
        }

        [Fact]
        public async Task OpeningSearchShowsRecentResultsAndDropsOnesNoLongerInTheCatalog()
        {
            using var session = new CatalogSession();
            await OpenWithImagesAsync(session, "a1.jpg", "a2.jpg");
            var viewModel = new SearchViewModel(NewSearchManager(session));
            foreach (var name in new[] { "a1", "a2" })
            {
                viewModel.Query = name;
                viewModel.GoToSearchResultCommand.Execute(viewModel.Results.Single());
            }
            var catalog = session.Container.Resolve<IDBManager>().Catalog;
            // Removed straight from the in-memory catalog, so only the search side can drop a1
            // from the recent list.
            catalog.Images.RemoveAll(i => i.GetFileName() == "a1.jpg");
            var visibility = EventContainer.EventInstance.EventAggregator.GetEvent<SearchDialogVisibilityChanged>();

            // Publishing true reports the search dialog as opened, which makes the view model show
            // the recent results.
            visibility.Publish(true);

            Assert.True(viewModel.IsVisible);
            Assert.True(viewModel.IsResultsVisible);
            var shown = Assert.Single(viewModel.Results);
            Assert.True(shown.IsRecentResult);
            Assert.Equal("a2.jpg", shown.GetDataModel().Name);
            // The pruning also reaches the stored list, not just the view.
            Assert.Equal("a2.jpg", Assert.Single(NewSearchManager(session).GetLastSearchResults()).Name);

            // Clearing hides the results and empties the stored list as well.
            viewModel.ClearLastSearchResultsCommand.Execute();
            Assert.False(viewModel.IsResultsVisible);
            Assert.Empty(NewSearchManager(session).GetLastSearchResults());
        }
    }
}
