/*
 * Disposable timer contract with an Interval, an enabled flag, a Tick event, and Start and Stop.
 */
namespace Common.Infrastructure.ApplicationEnvironment;

public interface IDispatcherTimer : IDisposable
{
    TimeSpan Interval { get; set; }

    bool IsEnabled { get; set; }

    event EventHandler Tick;

    void Start();
    void Stop();
}
