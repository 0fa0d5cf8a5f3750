/*
 * Classifies an exception chain as a DLL load failure caused either by application-control or
 * group-policy blocking or by a broken installation. A Sentry exception processor uses that result
 * to give such events a shared fingerprint and tag and to mark them handled. Both checks go
 * through Matches, which walks the exception, its AggregateException children and its inner
 * exceptions depth first. The processor tests blocking first, so an event that fits both
 * categories is grouped as blocking only.
 */
using System;
using System.IO;
using Sentry;
using Sentry.Extensibility;
using Sentry.Protocol;

namespace Common.Infrastructure.Common.CrashLogging;

public static class DllLoadExceptionHelper
{
    public const int HResultAppControlBlocked = unchecked((int)0x800711C7);
    public const int HResultGroupPolicyBlocked = unchecked((int)0x800704EC);
    public const int HResultProcNotFound = unchecked((int)0x8007007F);
    public const int HResultModNotFound = unchecked((int)0x8007007E);
    public const int HResultFileNotFound = unchecked((int)0x80070002);

    public const string BlockingLibsFingerprint = "blocking-libs-exception-group";
    public const string BrokenInstallFingerprint = "broken-install-exception-group";
    public const string LibErrorTypeTag = "lib_error_type";
    public const string LibErrorTypeValue = "blocking-libs";
    public const string BrokenInstallErrorTypeValue = "broken-install";

    /// <summary>
    /// True when any exception in the chain carries either blocking HResult, whatever its type.
    /// </summary>
    public static bool IsApplicationControlException(Exception exception)
    {
        return Matches(
            exception,
            static ex => ex.HResult == HResultAppControlBlocked
                         || ex.HResult == HResultGroupPolicyBlocked);
    }

    public static bool IsBrokenInstallLoadException(Exception exception)
    {
        return Matches(
            exception,
            static ex =>
            {
                // Any DllNotFoundException counts; file load and not-found exceptions count only
                // with the proc- or module-not-found HResults, and FileLoadException also counts
                // with the file-not-found one.
                if (ex is DllNotFoundException
                    || ((ex is FileLoadException || ex is FileNotFoundException)
                        && (ex.HResult == HResultProcNotFound
                            || ex.HResult == HResultModNotFound))
                    || (ex is FileLoadException && ex.HResult == HResultFileNotFound))
                {
                    return true;
                }

                return ex is FileNotFoundException fileNotFound
                       && fileNotFound.HResult == HResultFileNotFound
                       && IsAssemblyLoadFailure(fileNotFound);
            });
    }

    private static bool IsAssemblyLoadFailure(FileNotFoundException exception) =>
        exception.FileName != null
        && exception.FileName.Contains("Version=", StringComparison.Ordinal)
        && exception.FileName.Contains("Culture=", StringComparison.Ordinal);

    private static bool Matches(Exception exception, Func<Exception, bool> predicate)
    {
        // Returning false on null ends the recursion at the bottom of an inner-exception chain.
        if (exception is null)
            return false;

        if (predicate(exception))
            return true;

        // An AggregateException is searched through all of its InnerExceptions and the search then
        // stops there, without following InnerException separately.
        if (exception is AggregateException aggregateException)
        {
            foreach (var innerException in aggregateException.InnerExceptions)
            {
                if (Matches(innerException, predicate))
                    return true;
            }

            return false;
        }

        return Matches(exception.InnerException, predicate);
    }
}

internal class SentryDllLoadExceptionProcessor : ISentryEventExceptionProcessor
{
    public void Process(Exception exception, SentryEvent sentryEvent)
    {
        var isApplicationControlBlocked =
            DllLoadExceptionHelper.IsApplicationControlException(exception);
        var isBrokenInstall = !isApplicationControlBlocked
                              && DllLoadExceptionHelper.IsBrokenInstallLoadException(exception);

        if (!isApplicationControlBlocked && !isBrokenInstall)
            return;

        if (isApplicationControlBlocked)
        {
            sentryEvent.SetFingerprint(
                DllLoadExceptionHelper.BlockingLibsFingerprint);
            sentryEvent.SetTag(
                DllLoadExceptionHelper.LibErrorTypeTag,
                DllLoadExceptionHelper.LibErrorTypeValue);
        }
        else
        {
            sentryEvent.SetFingerprint(
                DllLoadExceptionHelper.BrokenInstallFingerprint);
            sentryEvent.SetTag(
                DllLoadExceptionHelper.LibErrorTypeTag,
                DllLoadExceptionHelper.BrokenInstallErrorTypeValue);
        }

        if (sentryEvent.SentryExceptions is null)
            return;

        // Every exception entry of a matched event is marked handled, and a Mechanism is created
        // where none exists.
        foreach (var sentryException in sentryEvent.SentryExceptions)
        {
            sentryException.Mechanism ??= new Mechanism();
            sentryException.Mechanism.Handled = true;
        }
    }
}
