/*
 * Each send or receive report becomes one application-log info line, with the session token in
 * brackets and the event data flattened to key=value pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Writes each analytics event that is sent, and whether it was received, to the application
    /// log.
    /// </summary>
    public class AnalyticsLogger : IAnalyticsLogger
    {
        public void Sent(Dictionary<string, string> eventData, string sessionToken)
        {
            Log.Info($"Analytics sent [{sessionToken}]: {Format(eventData)}");
        }

        public void Received(Dictionary<string, string> eventData, string sessionToken, bool isRecieved)
        {
            Log.Info($"Analytics {(isRecieved ? "received" : "not received")} [{sessionToken}]: {Format(eventData)}");
        }

        private static string Format(Dictionary<string, string> eventData)
        {
            // A null dictionary gives an empty list. For example, {a:1, b:2} becomes "a=1, b=2",
            // in the dictionary's enumeration order.
            return eventData == null ? string.Empty : string.Join(", ", eventData.Select(pair => $"{pair.Key}={pair.Value}"));
        }
    }
}
