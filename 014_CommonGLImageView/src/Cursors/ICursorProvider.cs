/*
 * Contract for picking the cursor to show and for setting a per-mode cursor.
 */
using Common.Infrastructure.Interfaces.Cursors;

namespace Common.GLImageView.Cursors
{
    public interface ICursorProvider
    {
        IDynamicCursor GetCurrentCursor();

        void SetCurrentModeCursor(IDynamicCursor cursor);
    }
}
