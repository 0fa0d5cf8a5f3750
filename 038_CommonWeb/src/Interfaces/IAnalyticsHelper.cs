/*
 * Contract for sending one analytics event asynchronously, with optional extra data and photo ID,
 * returning a bool.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Special;

namespace Common.Web.Interfaces
{
    public interface IAnalyticsHelper
    {
        Task<bool> SendAnalyticsAsync(AnalyticsEventsEnum analyticsEvent, object additionalData = null,
            string photoId = "");
    }
}
