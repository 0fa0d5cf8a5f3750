/*
 * Exposes the shared zoom cursor from CursorHelper as a dynamic cursor.
 */
using Common.Cursors.Helpers;
using Common.Infrastructure.Interfaces.Cursors;

namespace Common.GLImageView.Cursors
{
    public class ZoomCursor : IDynamicCursor
    {
        public System.IDisposable Cursor => CursorHelper.Instance.Zoom;
    }
}
