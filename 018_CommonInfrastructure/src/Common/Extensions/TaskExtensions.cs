using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Common.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Awaiting the result does not resume on the captured context.
        /// </summary>
        public static ConfiguredTaskAwaitable FreeContext(this Task task)
        {
            return task.ConfigureAwait(false);
        }

        public static ConfiguredTaskAwaitable<T> FreeContext<T>(this Task<T> task)
        {
            return task.ConfigureAwait(false);
        }

        public static ConfiguredValueTaskAwaitable<T> FreeContext<T>(this ValueTask<T> task)
        {
            return task.ConfigureAwait(false);
        }

        /// <summary>
        /// Leaves the task running without awaiting it; a fault is written to the log.
        /// </summary>
        public static void DontAwaitLogError(this Task task)
        {
            task.ContinueWith(t => Log.Error(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
