/*
 * Declares operations on image adjustments: copying from the selected image, pasting, syncing,
 * resetting, flipping and rotating, plus queries for whether paste, sync and reset are available.
 */
using Common.Infrastructure.Enums;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface IAdjustmentManager
    {
        /// <summary>
        /// Only paste, sync and full reset take a cancellation token; the flip, rotation and
        /// selected-image reset operations cannot be cancelled.
        /// </summary>
        Task PasteAdjustmentAsync(CancellationToken token);
        Task SyncAdjustmentsAsync(CancellationToken token);
        Task ResetAdjustmentAsync(CancellationToken token);
        Task ChangeStateFlipAsync(Enums.FlipRotate.FlipDirection flipDirection);
        Task ResetAdjustmentForSelectedImageAsync();
        Task ChangeStateRotationAsync(Enums.FlipRotate.RotateDirection rotateDirection);
        void CopyAdjustmentFromSelectedImage();

        bool CanResetAdjustment();
        bool CanSyncAdjustment();
        bool CanPasteAdjustment();
    }
}
