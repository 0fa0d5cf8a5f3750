/*
 * Declares a timing logger: callers either hand it sync or async work with a phase name to time,
 * or mark a phase themselves with start, end or cancel calls.
 */
using System;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Loggers
{
    public interface IPerformanceLogger
    {
        void LogExecutionTime(Action action, string phaseName);
        Task LogExecutionTimeAsync(Task action, string phaseName);
        Task<T> LogExecutionTimeAsync<T>(Func<Task<T>> action, string phaseName);
        IDisposable WithMessage(string message);
        void WriteLogCancel(string phaseName);
        void WriteLogEnd(string phaseName);
        void WriteLogStart(string phaseName);
    }
}
