/*
 * Wraps the Sentry SDK in a static logger. Initialize starts the SDK with a disk cache, a DLL-load
 * exception processor and a hook that tags test crashes, then tags the scope with the install
 * variant. The other members set the user, capture handled or unhandled exceptions, flush pending
 * reports and shut the SDK down through the handle Initialize keeps.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using Sentry;
using Sentry.Protocol;

namespace Common.Infrastructure.Common.CrashLogging;

/// <summary>
/// Sends crash reports through the Sentry SDK. Reports wait in a disk cache under the log folder
/// until they are sent.
/// </summary>
public static class SentryLogger
{
    /// <summary>
    /// The handle returned by SentrySdk.Init; disposing it shuts the SDK down.
    /// </summary>
    private static IDisposable _sentry;

    public static void Initialize(string dsn, string postfixDiskCacheFolder)
    {
        _sentry = SentrySdk.Init(options =>
        {
            options.Dsn = dsn;
            // The postfix goes in front of "sentry": "app" gives the folder "appsentry" under the
            // log folder.
            options.CacheDirectoryPath = Path.Combine(LogSettings.LogFolder, postfixDiskCacheFolder + "sentry");
            options.AddExceptionProcessor(new SentryDllLoadExceptionProcessor());
            options.SetBeforeSend(sentryEvent =>
            {
                if (TestCrashHelper.IsTestCrash(sentryEvent.Exception))
                {
                    sentryEvent.SetTag(TestCrashHelper.SentryTagName, "true");
                    // Fingerprinting by the prefix and the exception type name groups all test
                    // crashes of one type into a single issue.
                    sentryEvent.SetFingerprint(TestCrashHelper.FingerprintPrefix, sentryEvent.Exception.GetType().Name);
                }

                // Returning the event sends it. Test crashes are only marked, not dropped.
                return sentryEvent;
            });
        });

        var applicationName = Assembly.GetEntryAssembly()?.GetName().Name;
        SentrySdk.ConfigureScope(scope => scope.SetTag(InstallVariantHelper.SentryTagName, InstallVariantHelper.GetTagValue(applicationName)));
    }

    public static void SetUserName(string userName)
    {
        SentrySdk.ConfigureScope(scope => scope.User = new SentryUser { Username = userName });
    }

    public static void CaptureException(Exception exception)
    {
        SentrySdk.CaptureException(exception);
    }

    /// <summary>
    /// Marks the exception as not handled, so the report counts as a crash.
    /// </summary>
    public static void CaptureUnhandledException(Exception exception)
    {
        // The SDK reads these Data keys to record the exception mechanism as not handled.
        exception.Data[Mechanism.HandledKey] = false;
        exception.Data[Mechanism.MechanismKey] = "UnhandledException";
        SentrySdk.CaptureException(exception);
    }

    public static Task FlushAsync()
    {
        // Waits at most 5 seconds for queued reports.
        return SentrySdk.FlushAsync(TimeSpan.FromSeconds(5));
    }

    public static void Dispose()
    {
        _sentry?.Dispose();
        // Clearing the field makes a second Dispose call do nothing.
        _sentry = null;
    }
}
