/*
 * Immutable record of one generative result for analytics: its status, its duration in whole
 * seconds, and an optional attempt number, sides count and photo id, which the constructor stores
 * unchanged.
 */
using Common.Enums.Analytics;

namespace Common.Web.Helpers;

public class GenerativeResultAnalyticsData
{
   public GenerativeResultStatusEnum Status { get; }
   public int DurationSec { get; }
   public int? Attempt { get; }
   public int? SidesCount { get; }
   public string PhotoId { get; }

   public GenerativeResultAnalyticsData(
      GenerativeResultStatusEnum status,
      int durationSec,
      int? attempt,
      int? sidesCount,
      string photoId)
   {
      Status = status;
      DurationSec = durationSec;
      Attempt = attempt;
      SidesCount = sidesCount;
      PhotoId = photoId;
   }
}
