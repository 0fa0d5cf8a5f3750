using Common.Infrastructure.Interfaces.Cursors;

namespace Common.GLImageView.Cursors
{
    /// <summary>
    /// The system arrow cursor.
    /// </summary>
    public class ArrowCursor : IDynamicCursor
    {
        public System.IDisposable Cursor => System.Windows.Input.Cursors.Arrow;
    }
}
