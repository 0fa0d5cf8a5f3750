/*
 * Produces deliberate crashes for testing crash reporting. Startup exceptions are chosen by
 * StartupCrashTypeEnum and runtime failures by TestCrashActionEnum. Every managed exception it
 * creates passes through Mark, which stores a flag under a fixed Data key. IsTestCrash later
 * recognises such exceptions by finding that key anywhere along the inner-exception chain.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Common.CrashLogging;

public static class TestCrashHelper
{
    public const string SentryTagName = "test_crash";
    public const string FingerprintPrefix = "test-crash";
    private const string DataKey = "TestCrash";
    private const string MessagePrefix = "Test crash (debug.json TestCrashes)";
    private const int UnobservedTaskCollectDelayMilliseconds = 500;

    public static void ThrowStartupCrashIfRequested(StartupCrashTypeEnum crashType)
    {
        var exception = CreateStartupException(crashType);
        if (exception != null) throw exception;
    }

    public static bool IsTestCrash(Exception exception)
    {
        // The loop follows InnerException only, so a marked exception wrapped inside another
        // exception is still found. For an AggregateException, only its first inner exception is
        // reached. A null argument returns false.
        var current = exception;
        while (current != null)
        {
            if (current.Data.Contains(DataKey)) return true;
            current = current.InnerException;
        }

        return false;
    }

    public static void Execute(TestCrashActionEnum action)
    {
        switch (action)
        {
            case TestCrashActionEnum.None:
                break;
            case TestCrashActionEnum.UiThreadException:
                throw Mark(new InvalidOperationException($"{MessagePrefix}: UI thread exception"));
            case TestCrashActionEnum.BackgroundThreadException:
                // The exception goes unhandled on its own thread, which in .NET ends the process
                // even though the thread is a background thread. Execute itself returns as soon as
                // the thread has started.
                var thread = new Thread(() => throw Mark(new InvalidOperationException($"{MessagePrefix}: background thread exception")))
                {
                    IsBackground = true,
                    Name = "TestCrashThread"
                };
                thread.Start();
                break;
            case TestCrashActionEnum.UnobservedTaskException:
                var task = Task.Run(() => throw Mark(new InvalidOperationException($"{MessagePrefix}: unobserved task exception")));
                // The delay gives the Task.Run body time to fault before the collection. The
                // continuation is discarded, so Execute returns immediately.
                _ = Task.Delay(UnobservedTaskCollectDelayMilliseconds).ContinueWith(_ =>
                {
                    // Let the faulted task finalize so TaskScheduler.UnobservedTaskException reports it.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                });
                break;
            case TestCrashActionEnum.OutOfMemory:
                throw Mark(new OutOfMemoryException($"{MessagePrefix}: out of memory"));
            case TestCrashActionEnum.AccessViolation:
                // No exception is marked here, so IsTestCrash cannot recognise whatever this write
                // to address zero produces.
                Marshal.WriteInt32(IntPtr.Zero, 0);
                break;
            case TestCrashActionEnum.FailFast:
                // FailFast ends the process at once, skipping catch and finally blocks, so no
                // marked exception exists.
                Environment.FailFast($"{MessagePrefix}: fail fast");
                break;
        }
    }

    private static Exception? CreateStartupException(StartupCrashTypeEnum crashType)
    {
        return crashType switch
        {
            StartupCrashTypeEnum.None => null,
            StartupCrashTypeEnum.Exception => Mark(new InvalidOperationException($"{MessagePrefix}: startup exception")),
            StartupCrashTypeEnum.ApplicationControl => Mark(new FileLoadException($"{MessagePrefix}: application control policy blocked MiplWrapper.dll", "MiplWrapper.dll") { HResult = unchecked((int)0x800711C7) }),
            StartupCrashTypeEnum.BrokenInstall => Mark(new DllNotFoundException($"{MessagePrefix}: broken install, MiplWrapper.dll not found")),
            StartupCrashTypeEnum.OutOfMemory => Mark(new OutOfMemoryException($"{MessagePrefix}: startup out of memory")),
            _ => null,
        };
    }

    /// <summary>
    /// Returns the same instance so it can be used inline in throw statements and in the switch
    /// expression. IsTestCrash checks only that the key is present.
    /// </summary>
    private static Exception Mark(Exception exception)
    {
        exception.Data[DataKey] = true;
        return exception;
    }
}
