using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class ExportEvents
    {
        /// <summary>
        /// ExportFinished carries the result; OpenExportDialog carries nothing.
        /// </summary>
        public class ExportFinished : PubSubEvent<ExportResultEnum>
        {
        }

        public class OpenExportDialog : PubSubEvent
        {
        }
    }
}
