/*
 * Empty extension methods that let a caller discard a task explicitly. They do nothing with it, so
 * the task keeps running and any exception it ends with is not observed here.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Common.Infrastructure.Common.Extensions
{
    public static class GlobalTaskExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public static void DontAwait(this Task task) { }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public static void DontAwait<T>(this Task<T> task) { }
    }
}
