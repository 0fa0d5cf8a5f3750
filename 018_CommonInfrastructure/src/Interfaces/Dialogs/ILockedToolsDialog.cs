/*
 * Shows a dialog of a LockedToolsDialogType with an apply callback; the tool type defaults to
 * Extension and the cancel callback to null.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface ILockedToolsDialog
    {
        bool Show(LockedToolsDialogType dialogType, Action applyAction, ToolType toolType = ToolType.Extension, Action cancelAction = null);
    }
}
