/*
 * Sends one analytics event from a fixed enum, with optional extra data that defaults to null.
 */
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.Interfaces
{
    public interface IAnalyticsSender
    {
        void SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent, object additionalData = null);
    }
}
