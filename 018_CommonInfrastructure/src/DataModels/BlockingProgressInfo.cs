using System.Threading;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// Progress that blocks the UI while it is shown. Without a cancellation source it cannot be
    /// canceled.
    /// </summary>
    public class BlockingProgressInfo : ProgressInfo
    {
        public BlockingProgressInfo(string message)
            : base(message, true, true, false)
        {
        }

        public BlockingProgressInfo(string message, bool isIndeterminate, CancellationTokenSource cancellationTokenSource)
            : base(message, true, isIndeterminate, false, cancellationTokenSource)
        {
        }
    }
}
