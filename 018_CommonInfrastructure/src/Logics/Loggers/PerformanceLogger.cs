/*
 * Phases are keyed by name in a concurrent dictionary of stopwatches. A start creates the
 * stopwatch, and an end or a cancel removes it. All entries go through Log.Performance, so nothing
 * is written unless profiling is on. The wrapper methods and the disposable scope are shorthand
 * for a start/end pair around some work.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Loggers;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Times named phases: a start entry, then an end entry with the time since the phase started,
    /// or a cancel entry.
    /// </summary>
    internal class PerformanceLogger : IPerformanceLogger
    {
        /// <summary>
        /// Starting a name that is still open replaces its stopwatch. Timing restarts, and a single
        /// end closes the phase.
        /// </summary>
        private readonly ConcurrentDictionary<string, Stopwatch> _phases = new ConcurrentDictionary<string, Stopwatch>();

        public void LogExecutionTime(Action action, string phaseName)
        {
            WriteLogStart(phaseName);
            try
            {
                // Because the end is logged in finally, a throwing action still gets its end
                // entry, and the exception still propagates.
                action();
            }
            finally
            {
                WriteLogEnd(phaseName);
            }
        }

        public async Task LogExecutionTimeAsync(Task action, string phaseName)
        {
            WriteLogStart(phaseName);
            try
            {
                // The task has usually started before it is passed in, so the time runs from this
                // call to its completion.
                await action.ConfigureAwait(false);
            }
            finally
            {
                WriteLogEnd(phaseName);
            }
        }

        public async Task<T> LogExecutionTimeAsync<T>(Func<Task<T>> action, string phaseName)
        {
            WriteLogStart(phaseName);
            try
            {
                // The factory is invoked only after the start entry, so creating the task is timed
                // too.
                return await action().ConfigureAwait(false);
            }
            finally
            {
                WriteLogEnd(phaseName);
            }
        }

        public IDisposable WithMessage(string message)
        {
            return new PhaseScope(this, message);
        }

        public void WriteLogStart(string phaseName)
        {
            _phases[phaseName] = Stopwatch.StartNew();
            Log.Performance($"{phaseName} \tstart");
        }

        public void WriteLogEnd(string phaseName)
        {
            // An end with no matching start, or one logged a second time, is written without a
            // duration.
            if (_phases.TryRemove(phaseName, out var stopwatch))
            {
                Log.Performance($"{phaseName} \tend \t{stopwatch.ElapsedMilliseconds} ms");
            }
            else
            {
                Log.Performance($"{phaseName} \tend");
            }
        }

        public void WriteLogCancel(string phaseName)
        {
            // Cancel drops the stopwatch, so a later end for this name logs no duration.
            _phases.TryRemove(phaseName, out _);
            Log.Performance($"{phaseName} \tcancel");
        }

        /// <summary>
        /// Meant for a using block. The message serves as the phase name, its start is logged on
        /// construction and its end on Dispose.
        /// </summary>
        private sealed class PhaseScope : IDisposable
        {
            private readonly PerformanceLogger _logger;
            private readonly string _phaseName;

            public PhaseScope(PerformanceLogger logger, string phaseName)
            {
                _logger = logger;
                _phaseName = phaseName;
                _logger.WriteLogStart(phaseName);
            }

            public void Dispose()
            {
                _logger.WriteLogEnd(_phaseName);
            }
        }
    }
}
