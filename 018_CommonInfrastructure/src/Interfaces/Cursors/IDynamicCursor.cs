/*
 * Exposes a cursor as an IDisposable, so a caller holds it and ends it by disposing it.
 */
using System;

namespace Common.Infrastructure.Interfaces.Cursors
{
    public interface IDynamicCursor
    {
        IDisposable Cursor { get; }
    }
}
