/*
 * Drives the search panel. Typing into Query runs a live search through SearchModel, results land
 * in Results, and the navigation commands move the selection with wrap-around. When the query is
 * empty, Results shows the recent results instead. Recents are kept in two forms: data models,
 * loaded at construction and saved through the model after each change, and SearchResult objects
 * rebuilt from those models each time the panel opens. UpdateUIProperties recomputes the
 * recent-or-live display, the results visibility flag and the navigation commands' enabled state,
 * and it is called after changes to the query, results or recents.
 */
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.MVVM;
using Common.Web.Helpers;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels.Search;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Search.Models;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydalin.DAM.Search.ViewModels
{
	public class SearchViewModel : ObservableItem
	{
		/// <summary>
		/// Cap passed along whenever a new entry is inserted at the front of the recent list.
		/// </summary>
		private const int MaxRecentResultsCount = 5;
		private readonly SearchModel _model;

		private bool _isVisible;
		private bool _isResultsVisible;
		private bool _showRecentSearches;
		private string _query = string.Empty;
		private string _querySuggestion = string.Empty;
		private SearchResult _selectedSearchResult;
		/// <summary>
		/// Displayable recents, filled only by ValidateRecentSearchResults on open and emptied when
		/// the dialog closes.
		/// </summary>
		private readonly RangeObservableCollection<SearchResult> _recentSearchResults = new RangeObservableCollection<SearchResult>();
		/// <summary>
		/// Persisted form of the recents in most-recent-first order; this is the list saved through
		/// the model.
		/// </summary>
		private readonly RangeObservableCollection<RecentSearchDataModel> _recentSearchDataModels = new RangeObservableCollection<RecentSearchDataModel>();
		private RangeObservableCollection<SearchResult> _results = new RangeObservableCollection<SearchResult>();

		#region Public Properties

		public SearchResult SelectedSearchResult
		{
			get => _selectedSearchResult;
			set
			{
				if (_selectedSearchResult != value)
				{
					_selectedSearchResult = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool IsVisible
		{
			get => _isVisible;
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool IsResultsVisible
		{
			get => _isResultsVisible;
			set
			{
				if (_isResultsVisible != value)
				{
					_isResultsVisible = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool ShowRecentSearches
		{
			get => _showRecentSearches;
			set
			{
				if (_showRecentSearches != value)
				{
					_showRecentSearches = value;
					RaisePropertyChanged();
				}
			}
		}

		public string Query
		{
			get => _query;
			set
			{
				if (_query != value)
				{
					_query = value;
					RaisePropertyChanged();
					// Every distinct value, including the empty string set on close, triggers a
					// search.
					LiveSearch(value);
				}
			}
		}

		public string QuerySuggestion
		{
			get => _querySuggestion;
			set
			{
				if (_querySuggestion != value)
				{
					_querySuggestion = value;
					RaisePropertyChanged();
				}
			}
		}

		public RangeObservableCollection<SearchResult> Results
		{
			get => _results;
			set
			{
				if (_results != value)
				{
					_results = value;
					RaisePropertyChanged();
				}
			}
		}

		public DelegateCommand CloseSearchCommand => _closeSearchCommand ?? (_closeSearchCommand = new DelegateCommand(CloseSearchCommandExecute));

		public DelegateCommand NavigateToNextSearchResultCommand => _navigateToNextSearchResultCommand ?? (_navigateToNextSearchResultCommand = new DelegateCommand(NavigateToNextSearchResultCommandExecute, NavigateToCanExecute));

		public DelegateCommand NavigateToPreviousSearchResultCommand => _navigateToPreviousSearchResultCommand ?? (_navigateToPreviousSearchResultCommand = new DelegateCommand(NavigateToPreviousSearchResultCommandExecute, NavigateToCanExecute));

		public DelegateCommand<SearchResult> GoToSearchResultCommand => _goToSearchResultCommand ?? (_goToSearchResultCommand = new DelegateCommand<SearchResult>(GoToSearchResultCommandExecute));

		public DelegateCommand ClearLastSearchResultsCommand => _clearLastSearchResultsCommand ?? (_clearLastSearchResultsCommand = new DelegateCommand(ClearLastSearchResults));

		#endregion Public Properties

		#region Private Fields

		private DelegateCommand _closeSearchCommand;
		private DelegateCommand _navigateToNextSearchResultCommand;
		private DelegateCommand _navigateToPreviousSearchResultCommand;
		private DelegateCommand<SearchResult> _goToSearchResultCommand;
		private DelegateCommand _clearLastSearchResultsCommand;

		#endregion Private Fields

		public SearchViewModel(ISearchManager searchManager)
		{
			_model = new SearchModel(searchManager);
			_model.SearchVisibilityChanged += OnSearchVisibilityChanged;
			_model.SearchResultObtained += OnSearchResultObtained;
			FillLastSearchResults();
		}

		private bool NavigateToCanExecute() => Results.HasItems();

		#region Search Methods

		private void LiveSearch(string value)
		{
			// Updates the display before the request so an emptied query shows recents at once.
			// The model raises SearchResultObtained synchronously, which runs
			// OnSearchResultObtained before this method returns.
			UpdateUIProperties();
			_model.RequestSearch(value);
		}

		private void OnSearchResultObtained(List<SearchResult> results, string querySuggestion)
		{
			QuerySuggestion = querySuggestion;
			Results.Replace(results);
			// This re-checks Query, so results returned for an empty query are immediately
			// overwritten by the recents.
			UpdateUIProperties();
		}

		#endregion Search Methods

		#region EventCallbacks

		private void OnSearchVisibilityChanged(bool isVisible)
		{
			if (isVisible)
			{
				// Recents are revalidated only when opening, so stale entries are dropped before
				// they are shown.
				ValidateRecentSearchResults();
			}
			IsVisible = isVisible;
		}

		private void ValidateRecentSearchResults()
		{
			var validatedResults = _model.GetValidatedSearchResults(_recentSearchDataModels, out var removedDataModels);
			_recentSearchResults.Replace(validatedResults);
			UpdateUIProperties();

			// Saving happens only when something was removed, so an unchanged list is not
			// rewritten on every open.
			if (removedDataModels.HasItems())
			{
				_recentSearchDataModels.RemoveRange(removedDataModels);
				_model.SaveSearchResults(_recentSearchDataModels);
			}
		}

		#endregion EventCallbacks

		#region CommandExecuts

		private void CloseSearchCommandExecute()
		{
			Analytics.SendAsync(AnalyticsEventsEnum.Search, "Search", "");
			CloseSearchDialog();
		}

		/// <summary>
		/// The search command opens the panel, or closes it as Escape does when it is open.
		/// </summary>
		public void ChangeSearchVisibility()
		{
			if (IsVisible)
			{
				CloseSearchCommandExecute();
			}
			else
			{
				_model.OpenSearch();
			}
		}

		private void CloseSearchDialog()
		{
			_model.CloseSearch();
			ClearSearchDialog();
		}

		private void NavigateToNextSearchResultCommandExecute()
		{
			var index = Results.IndexOf(SelectedSearchResult);
			// IndexOf gives -1 when nothing is selected, so Next then selects index 0.
			SelectedSearchResult = GetResultsItemToSelectByIndex(index + 1);
		}

		private void NavigateToPreviousSearchResultCommandExecute()
		{
			var index = Results.IndexOf(SelectedSearchResult);
			// With no selection, -1 - 1 = -2 is below zero and wraps to the last item.
			SelectedSearchResult = GetResultsItemToSelectByIndex(index - 1);
		}

		/// <summary>
		/// Wraps out-of-range indexes. With 3 results, index 3 becomes item 0 and any negative
		/// index becomes item 2. With no results it returns null.
		/// </summary>
		private SearchResult GetResultsItemToSelectByIndex(int index)
		{
			var count = Results.Count;
			if (count == 0)
			{
				return null;
			}

			if (index < 0)
			{
				var lastIndex = Results.Count - 1;
				return Results[lastIndex];
			}

			if (index >= count)
			{
				return Results[0];
			}

			return Results[index];
		}

		private void ClearSearchDialog()
		{
			// Clearing Query goes through its setter, so this also triggers a live search with an
			// empty pattern.
			Query = string.Empty;
			SelectedSearchResult = null;
			_recentSearchResults.Clear();
		}

		private void GoToSearchResultCommandExecute(SearchResult result)
		{
			// A null argument moves the selection to the next result instead of performing an
			// action.
			if (result == null)
			{
				NavigateToNextSearchResultCommandExecute();
				return;
			}
			
			SelectedSearchResult = result;
			result.PerformAction();
			// Closing clears the query and the displayed recents. The recents are rebuilt from the
			// data models on the next open.
			CloseSearchDialog();
			
			// Results that are already recents are not re-added, so picking one leaves the recent
			// order unchanged.
			if (!result.IsRecentResult)
			{
				AddRecentResult(result);
				UpdateUIProperties();
			}
		}

		#endregion CommandExecuts

		#region Recent Results

		private void FillLastSearchResults()
		{
			var recentSearchResults = _model.GetLastSearchResults();
			// Only the data models are loaded here. Displayable recents are built later, when the
			// panel first opens.
			_recentSearchDataModels.Replace(recentSearchResults);
			UpdateUIProperties();
		}

		private void ClearLastSearchResults()
		{
			_recentSearchDataModels.Clear();
			_recentSearchResults.Clear();
			// Saves the now-empty list so the cleared recents persist.
			_model.SaveSearchResults(_recentSearchDataModels);

			UpdateUIProperties();
		}

		private void AddRecentResult(SearchResult result)
		{
			var dataModel = result.GetDataModel();
			// Matching uses the data model's Equals, so a repeated selection is moved to the front
			// instead of being added twice.
			var valueFromListIfContains = _recentSearchDataModels.FirstOrDefault(x => x.Equals(dataModel));
			if (valueFromListIfContains != null)
			{
				var index = _recentSearchDataModels.IndexOf(valueFromListIfContains);
                _recentSearchDataModels.Move(index, 0);
			}
			else
			{
				_recentSearchDataModels.Insert(0, dataModel, MaxRecentResultsCount);
			}

			_model.SaveSearchResults(_recentSearchDataModels);
		}

		#endregion Recent Results

		private void UpdateUIProperties()
		{
			ShowRecentSearches = string.IsNullOrEmpty(Query);
			if (ShowRecentSearches)
			{
				Results.Replace(_recentSearchResults);
			}
			IsResultsVisible = Results.HasItems();
			// Null-conditional because the commands are created lazily on first access and may not
			// exist yet.
			_navigateToNextSearchResultCommand?.RaiseCanExecuteChanged();
			_navigateToPreviousSearchResultCommand?.RaiseCanExecuteChanged();
		}
	}
}
