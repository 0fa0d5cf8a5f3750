using Common.Cursors.Helpers;
using Common.Infrastructure.Interfaces.Cursors;

namespace Common.GLImageView.Cursors
{
    /// <summary>
    /// Move (pan) cursor: the open hand of the shared cursor helper instance.
    /// </summary>
    public class MoveDynamicCursor : IDynamicCursor
    {
        public System.IDisposable Cursor => CursorHelper.Instance.HandOpen;
    }
}
