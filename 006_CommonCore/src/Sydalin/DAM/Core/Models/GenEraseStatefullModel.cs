/*
 * Undo/redo state holder for a generative erase step, working through the processor taken from its
 * history manager. SetStateAsync stores the memento's info and restores the processor state when a
 * state id is present. It always restores the mask, notifies the history manager and returns a
 * memento of the previous info for the reverse step. MergeState has an empty body, so merging
 * records no edit.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Brush;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class GenEraseStatefullModel : IStatefullObject<GenEraseHistoryInfo>
    {
        private readonly IGenEraseProcessor _genEraseProcessor;
        private readonly IGenEraseHistoryManager _localHistoryManager;

        private GenEraseHistoryInfo _currentGenEraseInfo;
        
        public GenEraseStatefullModel(GenEraseHistoryInfo genEraseHistoryInfo, IGenEraseHistoryManager historyManager)
        {
            _genEraseProcessor = historyManager?.GenEraseProcessor;
            _localHistoryManager = historyManager;

            _currentGenEraseInfo = genEraseHistoryInfo;
        }

        public Task<IMemento<GenEraseHistoryInfo>> SetStateAsync(IMemento<GenEraseHistoryInfo> genEraseInfo)
        {
            var oldState = _currentGenEraseInfo;
            _currentGenEraseInfo = genEraseInfo.GetData();

            if (!string.IsNullOrEmpty(_currentGenEraseInfo.StateId))
            {
                _genEraseProcessor?.RestoreState(_currentGenEraseInfo.StateId);
            }

            _genEraseProcessor.RestoreMask(_currentGenEraseInfo.MaskId);

            _localHistoryManager.StateChanged(_currentGenEraseInfo);

            return Task.FromResult<IMemento<GenEraseHistoryInfo>>(new Memento<GenEraseHistoryInfo>(oldState));
        }

        public void MergeState(IMemento<GenEraseHistoryInfo> memento)
        {

        }
    }
}
