/*
 * Wraps the search manager for the view model and carries dialog visibility over the shared Prism
 * event aggregator. OpenSearch and CloseSearch only publish SearchDialogVisibilityChanged. The
 * subscription made in the constructor receives that publication on the UI thread and re-raises it
 * as SearchVisibilityChanged, so listeners see visibility changes from any publisher, not just
 * this instance. RequestSearch runs the manager's search synchronously and passes the results and
 * query suggestion to SearchResultObtained.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels.Search;
using Sydalin.DAM.Core.Interfaces.Managers;
using Prism.Events;

namespace Sydalin.DAM.Search.Models
{
	public class SearchModel
	{
		public event Action<bool> SearchVisibilityChanged;
		public event Action<List<SearchResult>, string> SearchResultObtained;

		private readonly ISearchManager _searchManager;
		private readonly IEventAggregator _eventAggregator;

		public SearchModel(ISearchManager searchManager)
		{
			_searchManager = searchManager.OrThrowIfNull(nameof(searchManager));
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			
			Init();
		}

		public void RequestSearch(string pattern)
		{
			var result = _searchManager.RequestSearch(pattern, out var querySuggestion);
			SearchResultObtained?.Invoke(result, querySuggestion);
		}

		public IEnumerable<RecentSearchDataModel> GetLastSearchResults() => _searchManager.GetLastSearchResults();

		public void SaveSearchResults(IReadOnlyCollection<RecentSearchDataModel> searchResults)
		{
			_searchManager.SaveSearchResults(searchResults);
		}

		public IEnumerable<SearchResult> GetValidatedSearchResults(IEnumerable<RecentSearchDataModel> recentSearchResults, out List<RecentSearchDataModel> removedDataModels)
		{
			return _searchManager.GetValidatedSearchResults(recentSearchResults, out removedDataModels);
		}
		
		public void CloseSearch() => _eventAggregator.GetEvent<SearchDialogVisibilityChanged>().Publish(false);

		public void OpenSearch() => _eventAggregator.GetEvent<SearchDialogVisibilityChanged>().Publish(true);

		private void Init()
		{
			// The final false asks Prism to hold the handler by a weak reference, so this
			// subscription does not by itself keep the model alive.
			_eventAggregator.GetEvent<SearchDialogVisibilityChanged>().Subscribe(OnSearchVisibilityChanged, ThreadOption.UIThread, false);
		}

		private void OnSearchVisibilityChanged(bool isVisible)
		{
			SearchVisibilityChanged?.Invoke(isVisible);
		}
	}
}
