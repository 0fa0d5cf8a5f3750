/*
 * A disposable dialog with a settable FileName; ShowDialog returns a DialogResult, and callers
 * should dispose the dialog after use.
 */
using System;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Plugin;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface IDialog : IDisposable
    {
        string FileName { get; set; }

        DialogResult ShowDialog();
    }
}
