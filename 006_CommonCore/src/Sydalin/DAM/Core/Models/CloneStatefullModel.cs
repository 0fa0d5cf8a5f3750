/*
 * Undo/redo state holder for a clone-and-stamp tool. SetStateAsync swaps in the memento's info;
 * when that info carries a clone id, it asks the composer to restore the clone and reapply its
 * clone and stamp points. It then reports the change to the local history manager and returns a
 * memento of the replaced info, so the caller can swap back. MergeState records a restore of the
 * memento's edit state id in the composer.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.Brush;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class CloneStatefullModel : IStatefullObject<CloneHistoryInfo>
    {
        private readonly IImageComposer _composer;
        private readonly ILocalHistoryManager _localHistoryManager;
        private CloneHistoryInfo _currentInfo;

        public CloneStatefullModel(CloneHistoryInfo cloneHistoryInfo, ILocalHistoryManager localHistoryManager)
        {
            _composer = localHistoryManager?.ImageComposer;
            _localHistoryManager = localHistoryManager;
            _currentInfo = cloneHistoryInfo;
        }

        public Task<IMemento<CloneHistoryInfo>> SetStateAsync(IMemento<CloneHistoryInfo> cloneInfo)
        {
            var oldState = _currentInfo;
            _currentInfo = cloneInfo.GetData();

            // With an empty clone id the composer is left untouched, but the history manager is
            // still notified.
            if (!string.IsNullOrEmpty(_currentInfo.CloneId))
            {
                _composer.RestoreCloneAndStamp(_currentInfo.CloneId);
                _composer.SetClonePoint(_currentInfo.ClonePoint);
                _composer.SetStampPoint(_currentInfo.StampPoint);
            }

            _localHistoryManager.StateChanged(_currentInfo);

            return Task.FromResult<IMemento<CloneHistoryInfo>>(new Memento<CloneHistoryInfo>(oldState));
        }
        
        public void MergeState(IMemento<CloneHistoryInfo> memento)
        {
            var state = memento?.GetData();

            if (!string.IsNullOrEmpty(state?.EditStateId))
            {
                _composer?.RecordRestoreEdit(state?.EditStateId);
            }
        }
    }
}
