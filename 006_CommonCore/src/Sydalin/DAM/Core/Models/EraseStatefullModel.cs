/*
 * Undo/redo state holder for an erase tool. SetStateAsync stores the memento's info and returns a
 * memento of what it replaced, so the step can be reversed. Restoring the erase itself needs an
 * erase id, but the mask is restored every time, even when the erase id is empty. After that, both
 * the history manager and the history navigator are told of the change. MergeState records a
 * restore of the edit state id, but only when the memento carries an erase id.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.Brush;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class EraseStatefullModel : IStatefullObject<EraseHistoryInfo>
    {
        private readonly IImageComposer _composer;
        private readonly ILocalHistoryManager _localHistoryManager;
        private readonly IHistoryNavigator _historyNavigator;

        private EraseHistoryInfo _currentEraseInfo;

        public EraseStatefullModel(EraseHistoryInfo eraseHistoryInfo, ILocalHistoryManager localHistoryManager)
        {
            _composer = localHistoryManager?.ImageComposer;
            _historyNavigator = localHistoryManager?.HistoryNavigator;            
            _localHistoryManager = localHistoryManager;

            _currentEraseInfo = eraseHistoryInfo;
        }

        public Task<IMemento<EraseHistoryInfo>> SetStateAsync(IMemento<EraseHistoryInfo> eraseInfo)
        {
            var oldState = _currentEraseInfo;
            _currentEraseInfo = eraseInfo.GetData();

            if (!string.IsNullOrEmpty(_currentEraseInfo.EraseId))
            {
                _composer?.RestoreErase(_currentEraseInfo.EraseId);
            }

            _composer.RestoreMask(_currentEraseInfo.MaskId);

            _localHistoryManager.StateChanged(_currentEraseInfo);

            _historyNavigator.EditUpdated(null);

            return Task.FromResult<IMemento<EraseHistoryInfo>>(new Memento<EraseHistoryInfo>(oldState));
        }

        public void MergeState(IMemento<EraseHistoryInfo> memento)
        {
            var state = memento?.GetData();

            if (!string.IsNullOrEmpty(state?.EraseId))
            {
                _composer?.RecordRestoreEdit(state.EditStateId);
            }
        }
    }
}
