/*
 * Runs a one-shot timer whose next delay comes from the scheduling request. Each firing, and each
 * Restart, stops the timer, awaits the next interval in seconds and arms the timer once more. A
 * period of -1 means the timer never repeats by itself.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.Web;

namespace Common.Web.Scheduling
{
    public class RequestScheduler : IDisposable
    {
        private readonly ISchedulingRequest _schedulingRequest;
        private readonly Timer _timer;

        /// <summary>
        /// The default dueTime of -1 leaves the timer idle until Restart is called.
        /// </summary>
        public RequestScheduler(ISchedulingRequest schedulingRequest, int dueTime = -1)
        {
            _schedulingRequest = schedulingRequest;
            _timer = new Timer(Callback, null, dueTime, -1);
        }

        public void Restart()
        {
            ScheduleAsync().DontAwaitLogError();
        }

        public void Stop()
        {
            _timer.Change(-1, -1);
        }

        private void Callback(object state)
        {
            Restart();
        }

        private async Task ScheduleAsync()
        {
            Stop();
            var interval = await _schedulingRequest.GetNextIntervalAsync();
            // Seconds are converted to milliseconds, so an interval of 30 becomes 30000.
            _timer.Change(interval.Value * 1000, -1);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
