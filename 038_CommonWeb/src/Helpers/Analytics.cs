using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Web.Interfaces;
using Unity;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Static entry to the registered IAnalyticsHelper, resolved on each call so it follows the
    /// container's registration.
    /// </summary>
    public static class Analytics
    {
        public static Task<bool> SendAsync(AnalyticsEventsEnum analyticsEvent, object additionalData = null, string photoId = "")
        {
            return IOContainer.Instance.Resolve<IAnalyticsHelper>().SendAnalyticsAsync(analyticsEvent, additionalData, photoId);
        }

        /// <summary>
        /// Fire and forget; a failure is only logged.
        /// </summary>
        public static void Send(AnalyticsEventsEnum analyticsEvent, object additionalData = null, string photoId = "")
        {
            SendAsync(analyticsEvent, additionalData, photoId)
                .ContinueWith(t => Log.Error(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
