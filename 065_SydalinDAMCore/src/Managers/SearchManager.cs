/*
 * Finds folders and images of the open catalog whose names contain a pattern and wraps each hit in
 * a SearchResult whose action navigates to it. Recent searches are stored on the catalog as kind,
 * guid and name. GetValidatedSearchResults turns them back into results and drops those whose
 * folder or image is gone. Navigating sets the node manager's current node, which reloads the
 * gallery; for an image it also publishes the selection change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.DataModels.Search;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Searches the open catalog by name, ignoring case: folders first, then images. The query
    /// suggestion is the first found name that starts with the pattern.
    /// </summary>
    public class SearchManager : ISearchManager
    {
        /// <summary>
        /// These strings are saved with recent searches and compared on reading, so changing a
        /// value makes every older entry of that kind count as removed.
        /// </summary>
        private const string FolderKind = "Folder";
        private const string ImageKind = "Image";

        private readonly IDBManager _dbManager;
        private readonly INodeManager _nodeManager;

        public SearchManager(IDBManager dbManager, INodeManager nodeManager)
        {
            _dbManager = dbManager;
            _nodeManager = nodeManager;
        }

        public List<SearchResult> RequestSearch(string pattern, out string querySuggestion)
        {
            querySuggestion = string.Empty;
            var catalog = _dbManager.Catalog;
            if (string.IsNullOrEmpty(pattern) || catalog == null)
            {
                return new List<SearchResult>();
            }

            // Skip(1) leaves out the first node the enumeration yields. Folder hits come before
            // image hits, each in enumeration order.
            var results = catalog.RootFolder.GetSelfAndDescendants().Skip(1)
                .Where(x => Contains(x.Name, pattern))
                .Select(x => CreateFolderResult(x, false))
                .Concat(catalog.Images.Where(x => Contains(x.GetFileName(), pattern)).Select(x => CreateImageResult(x, false)))
                .ToList();

            // For the pattern bea, a folder Summer beach and an image Beach.jpg both match, but
            // only Beach.jpg starts with the pattern, so it is the suggestion; none starting with
            // it gives an empty string.
            querySuggestion = results.Select(x => x.GetDataModel().Name)
                .FirstOrDefault(x => x.StartsWith(pattern, StringComparison.OrdinalIgnoreCase)) ?? string.Empty;
            return results;
        }

        /// <summary>
        /// Returns a copy, or an empty list when no catalog is open.
        /// </summary>
        public IEnumerable<RecentSearchDataModel> GetLastSearchResults() =>
            _dbManager.Catalog?.RecentSearches.ToList() ?? new List<RecentSearchDataModel>();

        public void SaveSearchResults(IReadOnlyCollection<RecentSearchDataModel> searchResults)
        {
            var catalog = _dbManager.Catalog;
            if (catalog == null)
            {
                return;
            }

            // Replaces the stored list as a whole and saves at once.
            catalog.RecentSearches = searchResults.ToList();
            _dbManager.SaveCatalog();
        }

        public IEnumerable<SearchResult> GetValidatedSearchResults(IEnumerable<RecentSearchDataModel> recentSearchResults,
            out List<RecentSearchDataModel> removedDataModels)
        {
            removedDataModels = new List<RecentSearchDataModel>();
            var results = new List<SearchResult>();
            var catalog = _dbManager.Catalog;
            foreach (var dataModel in recentSearchResults)
            {
                SearchResult result = null;
                // An unknown kind or a missing catalog leaves the result null, so the entry is
                // reported as removed; both lists keep the input order.
                if (catalog != null && dataModel.Kind == FolderKind)
                {
                    var node = catalog.RootFolder.GetSelfAndDescendants().FirstOrDefault(x => x.Guid == dataModel.Id);
                    result = node == null ? null : CreateFolderResult(node, true);
                }
                else if (catalog != null && dataModel.Kind == ImageKind)
                {
                    var image = catalog.Images.FirstOrDefault(x => x.Guid == dataModel.Id);
                    result = image == null ? null : CreateImageResult(image, true);
                }

                if (result == null)
                {
                    removedDataModels.Add(dataModel);
                }
                else
                {
                    results.Add(result);
                }
            }

            return results;
        }

        private SearchResult CreateFolderResult(FolderNodeModel node, bool isRecentResult)
        {
            var dataModel = new RecentSearchDataModel { Kind = FolderKind, Id = node.Guid, Name = node.Name };
            // Setting the current node clears any shown collection and reloads the gallery.
            return new SearchResult(dataModel, isRecentResult, () => _nodeManager.CurrentNode = node);
        }

        /// <summary>
        /// Going to an image opens its folder and selects it.
        /// </summary>
        private SearchResult CreateImageResult(DAMImageModel image, bool isRecentResult)
        {
            var dataModel = new RecentSearchDataModel { Kind = ImageKind, Id = image.Guid, Name = image.GetFileName() };
            return new SearchResult(dataModel, isRecentResult, () =>
            {
                // The folder is set first so the gallery loads it, then the image is selected; an
                // unknown folder guid falls back to the root.
                _nodeManager.CurrentNode = _nodeManager.RootFolder.GetSelfAndDescendants()
                    .FirstOrDefault(x => x.Guid == image.FolderGuid) ?? _nodeManager.RootFolder;
                EventContainer.EventInstance.EventAggregator.GetEvent<SelectedImageModelChanged>()
                    .Publish(new SelectedImageChangedParameters(image));
            });
        }

        /// <summary>
        /// A null name never matches.
        /// </summary>
        private static bool Contains(string name, string pattern) =>
            name != null && name.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
