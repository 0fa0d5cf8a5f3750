/*
 * Exposes a WPF DispatcherTimer through IDispatcherTimer and relays its Tick through the wrapper's
 * own event. Interval, IsEnabled, Start and Stop go straight to the inner timer.
 */
using System;
using System.Windows.Threading;
using Common.Infrastructure.ApplicationEnvironment;

namespace Common.UI.ApplicationEnvironment
{
    public class DispatcherTimerWrapper : IDispatcherTimer, IDisposable
    {
        private readonly DispatcherTimer _timer;
        public event EventHandler Tick;

        public TimeSpan Interval
        {
            get => _timer.Interval;
            set => _timer.Interval = value;
        }

        public bool IsEnabled
        {
            get => _timer.IsEnabled;
            set => _timer.IsEnabled = value;
        }

        public DispatcherTimerWrapper(System.Windows.Threading.DispatcherPriority priority, Dispatcher dispatcher)
        {
            _timer = new DispatcherTimer(priority, dispatcher);
            _timer.Tick += OnTick;
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Dispose()
        {
            // Detaches the relay and drops every subscriber without calling Stop, so any later
            // ticks reach no handler.
            _timer.Tick -= OnTick;
            Tick = null;
            GC.SuppressFinalize(this);
        }

        private void OnTick(object sender, EventArgs e)
        {
            // The inner DispatcherTimer, not the wrapper, is passed on as sender.
            Tick?.Invoke(sender, e);
        }
    }
}
