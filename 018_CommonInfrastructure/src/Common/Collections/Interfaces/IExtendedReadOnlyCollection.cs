/*
 * A marker interface that adds nothing to IReadOnlyList and is covariant in T.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.Common.Collections.Interfaces
{
    public interface IExtendedReadOnlyCollection<out T> : IReadOnlyList<T>
    {
    }
}
