/*
 * An update dialog that is shown at once or after a delay in background mode; the Updated event
 * passes a bool to subscribers.
 */
using System;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IUpdateDialog
    {
        event Action<bool> Updated;

        void Show(bool isShowUpdateOnAppStart = false);
        void ShowInBackgroundMode(TimeSpan delay);
    }
}
