/*
 * Lists the bulk actions applied to adjustments or images: reset, paste, sync, flip and rotate.
 */
namespace Common.Infrastructure.Enums;

public enum AdjustmentActionEnum
{
    ResetAdjustment,
    PasteAdjustment,
    SyncAdjustment,
    FlipImages,
    RotateImages
}
