using System.Collections.Generic;
using Sydalin.DAM.Core.DataModels.Search;

namespace Sydalin.DAM.Core.Interfaces.Managers
{
    /// <summary>
    /// Finds catalog folders and images by name and keeps the recent searches in the catalog.
    /// </summary>
    public interface ISearchManager
    {
        List<SearchResult> RequestSearch(string pattern, out string querySuggestion);

        IEnumerable<RecentSearchDataModel> GetLastSearchResults();

        void SaveSearchResults(IReadOnlyCollection<RecentSearchDataModel> searchResults);

        /// <summary>
        /// Returns the recent searches whose folder or image is still in the catalog; the others
        /// go to removedDataModels.
        /// </summary>
        IEnumerable<SearchResult> GetValidatedSearchResults(IEnumerable<RecentSearchDataModel> recentSearchResults,
            out List<RecentSearchDataModel> removedDataModels);
    }
}
