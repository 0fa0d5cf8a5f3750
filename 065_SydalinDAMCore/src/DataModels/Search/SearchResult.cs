using System;

namespace Sydalin.DAM.Core.DataModels.Search
{
    /// <summary>
    /// A found folder or image; performing it goes to what was found.
    /// </summary>
    public class SearchResult
    {
        private readonly RecentSearchDataModel _dataModel;
        private readonly Action _action;

        public SearchResult(RecentSearchDataModel dataModel, bool isRecentResult, Action action)
        {
            _dataModel = dataModel;
            IsRecentResult = isRecentResult;
            _action = action;
        }

        public bool IsRecentResult { get; }

        /// <summary>
        /// The name of the folder or image, as the results list shows it.
        /// </summary>
        public string Name => _dataModel.Name;

        public void PerformAction() => _action();

        public RecentSearchDataModel GetDataModel() => _dataModel;
    }
}
