/*
 * Exposes the system pen cursor as a dynamic cursor. The setter is private and used only by the
 * constructor, so the value never changes.
 */
using System;
using System.Windows.Input;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Interfaces.Cursors;
using Common.MVVM;

namespace Common.Cursors.DynamicCursors;

public class PenCursor : ObservableItem, IDynamicCursor
{
    private IDisposable _cursor;
    public IDisposable Cursor { get => _cursor; private set => SetProperty(ref _cursor, value); }

    public PenCursor() => Cursor = System.Windows.Input.Cursors.Pen;
}
