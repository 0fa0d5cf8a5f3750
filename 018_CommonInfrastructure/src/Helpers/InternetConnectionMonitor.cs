using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Helpers
{
    /// <summary>
    /// Follows the system's network availability and reports each change. No host is contacted,
    /// so the China mode flag changes nothing here.
    /// </summary>
    public class InternetConnectionMonitor : IInternetConnectionMonitor
    {
        private bool _isStarted;

        /// <summary>
        /// Read once at construction, so IsConnected has a value before Start is called.
        /// </summary>
        public bool IsConnected { get; private set; } = NetworkInterface.GetIsNetworkAvailable();

        public event Action<bool> ConnectionStatusChanged;

        public void Start(bool useChinaMode = false)
        {
            // A second Start would subscribe twice and report every change twice.
            if (_isStarted)
            {
                return;
            }

            _isStarted = true;
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
            // Re-reads after subscribing, to catch changes since construction; the event is raised
            // only if the value differs.
            UpdateStatus(NetworkInterface.GetIsNetworkAvailable());
        }

        public void Stop()
        {
            if (!_isStarted)
            {
                return;
            }

            _isStarted = false;
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }

        public Task<bool> UpdateIsInternetConnectionAvailableAsync()
        {
            UpdateStatus(NetworkInterface.GetIsNetworkAvailable());
            return Task.FromResult(IsConnected);
        }

        public void Dispose()
        {
            Stop();
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            UpdateStatus(e.IsAvailable);
        }

        private void UpdateStatus(bool isConnected)
        {
            // Only real changes are reported; repeated notifications with the same value stay
            // silent.
            if (IsConnected == isConnected)
            {
                return;
            }

            IsConnected = isConnected;
            ConnectionStatusChanged?.Invoke(isConnected);
        }
    }
}
