/*
 * Exposes the shared PlaceCenter cursor from CursorHelper as a dynamic cursor.
 */
using Common.Cursors.Helpers;
using Common.Infrastructure.Interfaces.Cursors;

namespace Common.PlaceCenter.Cursor;
public class PlaceCenterCursor : IDynamicCursor
{
    public IDisposable? Cursor => CursorHelper.Instance.PlaceCenter;
}
