/*
 * Collects analytics events as string dictionaries and tries, asynchronously, to send the stored
 * data to a server.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    public interface IOfflineAnalytic
    {
        void AddEvent(Dictionary<string, string> eventData);
        
        Task TrySendOfflineDataToServerAsync();
    }
}
