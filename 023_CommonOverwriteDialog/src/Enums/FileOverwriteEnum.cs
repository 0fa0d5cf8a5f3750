/*
 * Bit flags for an overwrite choice; ApplyAll combines with one action.
 */
using System;

namespace Common.OverwriteDialog.Enums
{
    [Flags]
    public enum FileOverwriteEnum
    {
        None = 0,
        Overwrite = 1,
        Skip = 2,
        KeepBoth = 4,
        ApplyAll = 8
    }
}
