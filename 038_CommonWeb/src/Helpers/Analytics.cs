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
        /// <summary>
        /// The start's language, start-up time and photo count go out as the launch records that
        /// take the same data.
        /// </summary>
        public static Task<bool> SendAsync(AnalyticsEventsEnum analyticsEvent, object additionalData = null, string photoId = "")
        {
            analyticsEvent = analyticsEvent switch
            {
                AnalyticsEventsEnum.Language => AnalyticsEventsEnum.AppLaunchLocale,
                AnalyticsEventsEnum.AppStartUp => AnalyticsEventsEnum.AppLaunchTime,
                AnalyticsEventsEnum.QuantityOfPhotosInCatalog => AnalyticsEventsEnum.AppLaunchImageQuantity,
                _ => analyticsEvent
            };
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
