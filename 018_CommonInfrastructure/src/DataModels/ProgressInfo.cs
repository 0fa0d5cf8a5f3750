using System;
using System.Threading;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// Describes one long operation for the progress indicator: its message, whether it blocks the
    /// UI, and its progress as a percent or as processed items of a total.
    /// </summary>
    public class ProgressInfo
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private bool _isCanceledByUser;

        public ProgressInfo(string message, bool blockUI, bool isIndeterminate, bool isProgressPercent, CancellationTokenSource cancellationTokenSource = null)
        {
            Message = message;
            BlockUI = blockUI;
            IsIndeterminate = isIndeterminate;
            IsProgressPercent = isProgressPercent;
            _cancellationTokenSource = cancellationTokenSource;
        }

        public event Action<double> ProgressPercentChanged;

        public event Action<int> ProgressTotalChanged;

        public string Message { get; }

        public bool BlockUI { get; }

        public bool IsIndeterminate { get; }

        public bool IsProgressPercent { get; }

        /// <summary>
        /// Only an operation that was given a cancellation source can be canceled.
        /// </summary>
        public bool IsCancelPossible => _cancellationTokenSource != null;

        public int TotalItems { get; private set; }

        public double ProgressPercent { get; private set; }

        public void SetTotalItems(int totalItems)
        {
            TotalItems = totalItems;
        }

        public void SetProgressPercent(double progressPercent)
        {
            ProgressPercent = progressPercent;
            ProgressPercentChanged?.Invoke(progressPercent);
        }

        public void Cancel()
        {
            _isCanceledByUser = true;
            _cancellationTokenSource?.Cancel();
        }

        public bool GetIsCanceledByUser()
        {
            return _isCanceledByUser;
        }
    }
}
