/*
 * Flag choices for file conflicts. The ForAll members add ApplyToAll (8) to a choice; for example,
 * SkipForAll is 2|8, which is 10.
 */
namespace Common.Infrastructure.Enums.Dialogs;

[Flags]
public enum FileOverwriteEnum
{
    None = 0, Overwrite = 1, Skip = 2, KeepBoth = 4,
    ApplyToAll = 8,
    CancelAll = 16,
    OverwriteForAll = Overwrite | ApplyToAll,
    SkipForAll = Skip | ApplyToAll,
    KeepBothForAll = KeepBoth | ApplyToAll,
}
