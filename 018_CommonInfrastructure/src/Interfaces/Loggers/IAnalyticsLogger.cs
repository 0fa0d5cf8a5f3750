/*
 * Logs analytics events as string dictionaries with a session token, one method for sending and
 * one for receiving; the receiving method also takes a received flag.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.Interfaces.Loggers
{
    public interface IAnalyticsLogger
    {
	    void Sent(Dictionary<string, string> eventData, string sessionToken);
	    void Received(Dictionary<string, string> eventData, string sessionToken, bool isRecieved);
    }
}
