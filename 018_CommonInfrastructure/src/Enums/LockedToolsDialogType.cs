/*
 * Kinds of locked-tools dialog, from Edit at 0 through General at 4.
 */
namespace Common.Infrastructure.Enums;

public enum LockedToolsDialogType
{
    Edit,
    SyncAdjustment,
    Preset,
    Export,
    General,
}
