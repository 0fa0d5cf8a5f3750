/*
 * Binds one named JavaScript object into a WPF Chromium browser each time the main frame's script
 * context is created. It drops a pending bind wait when that context is released or the handler is
 * disposed. OnContextCreated moves to the control's dispatcher, skips disposed or uninitialized
 * browsers and names that are already bound, then waits on EnsureObjectBoundAsync under a fresh
 * timed CancellationTokenSource. ResetBindingCts, CancelBinding and Dispose use that source only
 * under one lock.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using CefSharp;
using CefSharp.JavascriptBinding;
using CefSharp.Wpf;
using Common.Infrastructure.Logics.Loggers;

namespace Common.WebBrowser.Helpers;

internal sealed class RenderProcessMessageHandler : IRenderProcessMessageHandler, IDisposable
{
    private readonly string _objectName;
    private readonly TimeSpan _bindingTimeout;

    /// <summary>
    /// Token source for the bind wait in progress; a new one replaces it on each attempt, and it is
    /// null after Dispose.
    /// </summary>
    private CancellationTokenSource _bindingCts;
    private readonly object _ctsLock = new();

    public RenderProcessMessageHandler(string objectName, int bindingTimeoutSeconds = 20)
    {
        // A null name becomes empty, which makes OnContextCreated return at once.
        _objectName = objectName ?? string.Empty;
        // With the default of 20, a single bind wait is cancelled after 20 seconds.
        _bindingTimeout = TimeSpan.FromSeconds(bindingTimeoutSeconds);
    }

    public void OnFocusedNodeChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IDomNode node)
    {
    }

    public void OnUncaughtException(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
        JavascriptException exception)
    {
        Log.Error($"WebControl uncaught exception: {exception.Message}.");
    }

    public void OnContextReleased(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
    {
        CancelBinding();
    }

    async void IRenderProcessMessageHandler.OnContextCreated(IWebBrowser browserControl, IBrowser browser, IFrame frame)
    {
        // Child-frame contexts are ignored, so iframes never start a bind.
        if (!frame.IsMain || string.IsNullOrWhiteSpace(_objectName))
        {
            return;
        }

        if (browserControl is not ChromiumWebBrowser cwb)
        {
            return;
        }

        var dispatcher = cwb.Dispatcher;
        if (dispatcher == null)
        {
            return;
        }

        try
        {
            await dispatcher.InvokeAsync(async () =>
            {
                if (cwb.IsDisposed || !cwb.IsBrowserInitialized)
                {
                    return;
                }

                var repo = cwb.JavascriptObjectRepository;
                if (repo == null)
                {
                    return;
                }

                try
                {
                    // An exception from IsBound is handled like an object that is already bound:
                    // the attempt stops without logging.
                    if (repo.IsBound(_objectName))
                    {
                        return;
                    }
                }
                catch
                {
                    return;
                }

                var cts = ResetBindingCts();

                try
                {
                    // WaitAsync stops only the wait when the token fires through timeout, context
                    // release or disposal; the bind task itself is not cancelled.
                    await cwb.EnsureObjectBoundAsync(_objectName).WaitAsync(cts.Token);
                }
                catch (OperationCanceledException)
                {
                    Log.Warning("Bind JS object timeout/canceled: " + $"'{_objectName}'.");
                }
                catch (Exception bs)
                {
                    Log.Warning("Bind JS object exception: " + $"'{_objectName}'", bs);
                }
            }, DispatcherPriority.Normal);
        }
        catch (Exception ex)
        {
            Log.Warning("Bind JS object dispatcher exception: " + $"'{_objectName}'", ex);
        }
    }

    private CancellationTokenSource ResetBindingCts()
    {
        lock (_ctsLock)
        {
            try
            {
                // Cancel ends any older wait still pending, and any exception it throws is
                // swallowed so a new source is still created.
                _bindingCts?.Cancel();
            }
            catch
            {
            }

            _bindingCts?.Dispose();
            _bindingCts = new CancellationTokenSource(_bindingTimeout);
            return _bindingCts;
        }
    }

    private void CancelBinding()
    {
        lock (_ctsLock)
        {
            try
            {
                _bindingCts?.Cancel();
            }
            catch
            {
            }
        }
    }

    public void Dispose()
    {
        lock (_ctsLock)
        {
            try
            {
                _bindingCts?.Cancel();
            }
            catch
            {
            }

            _bindingCts?.Dispose();
            _bindingCts = null;
        }
    }
}
