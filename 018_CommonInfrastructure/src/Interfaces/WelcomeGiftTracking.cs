using Unity;

namespace Common.Infrastructure.Interfaces;

/// <summary>
/// Process-global accessor for the welcome-gift tracker contract, resolved
/// lazily from the application container.
///
/// If the tracker isn't registered yet (e.g. very early bootstrap, unit
/// tests), <see cref="Current"/> returns null and callers should treat that
/// as "no tracker available" — typically a no-op.
/// </summary>
public static class WelcomeGiftTracking
{
    /// <summary>
    /// Only a non-null result is cached, so a lookup that finds nothing is repeated on the next
    /// access until the tracker is registered.
    /// </summary>
    private static IWelcomeGiftTracker _tracker;

    public static IWelcomeGiftTracker Current
    {
        get
        {
            if (_tracker != null)
                return _tracker;

            _tracker = TryResolve();
            return _tracker;
        }
    }

    private static IWelcomeGiftTracker TryResolve()
    {
        var container = ApplicationEnvironment.IOContainer.Instance;
        // Checking registration first keeps a missing tracker from throwing during resolution;
        // callers get null instead.
        if (container is null || !container.IsRegistered<IWelcomeGiftTracker>())
            return null;

        return container.Resolve<IWelcomeGiftTracker>();
    }
}
