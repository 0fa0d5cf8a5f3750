/*
 * Wraps a System.Threading.Timer that Start arms and Stop disarms, calling Tick on a thread-pool
 * thread when the timeout elapses.
 */
using System;
using System.Threading;

namespace Common.Core.Tasks
  {
  /// <summary>
  /// One-shot timer that fires once after the timeout when started.
  /// </summary>
  class StableTimer
    {
    #region Private fields

    /// <summary>
    /// Guards Start and Stop, so a second Start while armed does not push the deadline back. Firing
    /// does not clear the flag, so Start is ignored after a tick until Stop is called.
    /// </summary>
    private volatile bool _isRunning;

    private readonly long _timeoutMilliseconds;
    private readonly Timer _idleTimer;

    #endregion // Private fields

    #region Properties

    public Action Tick { get; set; }

    #endregion // Properties

    #region .ctors

    public StableTimer(TimeSpan timeout, Action tick)
      {
      _isRunning = false;
      _timeoutMilliseconds = (long)timeout.TotalMilliseconds;
      // The timer is created without a due time, so it stays idle until Start.
      _idleTimer = new Timer(IdleTimerTick);
      Tick = tick;
      }

    #endregion // .ctors

    #region Public methods

    public void Stop()
      {
      if (_isRunning == false)
        return;

      _idleTimer.Change(-1, -1);
      _isRunning = false;
      }

    public void Start()
      {
      if (_isRunning == true)
        return;

      _idleTimer.Change(_timeoutMilliseconds, -1);
      _isRunning = true;
      }

    #endregion // Public methods

    #region Private methods

    private void IdleTimerTick(object state)
      {
      Tick?.Invoke();
      }

    #endregion // Private methods
    }
  }
