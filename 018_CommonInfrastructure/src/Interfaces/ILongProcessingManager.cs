/*
 * Tracks whether a long process is running, set together with its filter type, and allows
 * cancelling it.
 */
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface ILongProcessingManager
    {
        bool IsProcessRunning { get; }

        void SetProcessStatus(bool isProcessRunning, FilterType type);
        void CancelProcessing();
    }
}
