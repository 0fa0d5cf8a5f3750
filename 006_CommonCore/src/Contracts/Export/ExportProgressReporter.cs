using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Abstract;

namespace Common.Core.Contracts.Export
{
    /// <summary>
    /// Counts exported items and shows them as a percent of the total on the progress info.
    /// </summary>
    public class ExportProgressReporter : ProgressReporter
    {
        private readonly ProgressInfo _progressInfo;
        private int _totalCount;
        private int _doneCount;

        public ExportProgressReporter(ProgressInfo progressInfo)
        {
            _progressInfo = progressInfo;
        }

        public void SetTotalCount(int totalCount)
        {
            _totalCount = totalCount;
            _doneCount = 0;
        }

        /// <summary>
        /// Adds the given number of finished items.
        /// </summary>
        public void ReportProgress(int itemsCount)
        {
            _doneCount += itemsCount;
            Report(_totalCount > 0 ? 100.0 * _doneCount / _totalCount : 100);
        }

        protected override void ReportProgress(double progressPercentage)
        {
            _progressInfo?.SetProgressPercent(progressPercentage);
        }
    }
}
