/*
 * Tracks connectivity between Start and Stop, exposes IsConnected, raises ConnectionStatusChanged
 * with a bool, and can refresh the status asynchronously on demand.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    public interface IInternetConnectionMonitor : IDisposable
    {
        bool IsConnected { get; }
        event Action<bool> ConnectionStatusChanged;

        void Start(bool useChinaMode = false);
        void Stop();
        Task<bool> UpdateIsInternetConnectionAvailableAsync();
    }
}
