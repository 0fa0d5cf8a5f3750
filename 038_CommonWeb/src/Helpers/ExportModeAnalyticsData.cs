/*
 * Immutable carrier for one analytics event's label, attribute dictionary and photo id; any of the
 * three may be null.
 */
using System.Collections.Generic;

namespace Common.Web.Helpers;

public class ExportModeAnalyticsData
{
   public string Label { get; }
   public Dictionary<string, object> AppData { get; }
   public string PhotoId { get; }

   public ExportModeAnalyticsData(string label = null, Dictionary<string, object> appData = null, string photoId = null)
   {
      Label = label;
      AppData = appData;
      PhotoId = photoId;
   }
}
