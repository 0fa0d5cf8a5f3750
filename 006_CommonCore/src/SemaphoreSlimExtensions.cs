/*
 * Acquires a SemaphoreSlim and returns a handle whose Dispose releases it, for use with a using
 * block.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

public static class SemaphoreSlimExtensions
  {
    public static async Task<IDisposable> UseWaitAsync(this SemaphoreSlim semaphore, CancellationToken cancelToken = default)
    {
      // If the wait is canceled, it throws before any wrapper exists, so there is nothing to
      // release.
      await semaphore.WaitAsync(cancelToken).ConfigureAwait(false);
      return new ReleaseWrapper(semaphore);
    }
      
    public static IDisposable UseWait(this SemaphoreSlim semaphore)
    {
      semaphore.Wait();
      return new ReleaseWrapper(semaphore);
    }

    private class ReleaseWrapper : IDisposable
      {
      private readonly SemaphoreSlim _semaphore;
      private bool _isDisposed;

      public ReleaseWrapper(SemaphoreSlim semaphore)
        {
        _semaphore = semaphore;
      }

      public void Dispose()
        {
        // Repeated Dispose calls on the same handle release the semaphore only once.
        if (_isDisposed)
          return;

        _semaphore.Release();
        _isDisposed = true;
      }
    }
  }
