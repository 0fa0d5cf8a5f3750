/*
 * Undo/redo state holder for a generative expand step. SetStateAsync swaps in the memento's info
 * and asks the processor, taken from the history manager, to restore that state only when a state
 * id is present. It then notifies the history manager and returns a memento of the replaced info
 * so the step can be reversed. No mask is restored here, and MergeState has an empty body.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Brush;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing;
using System.Threading.Tasks;
namespace Sydalin.DAM.Core.Models
{
    public class GenExpandStatefullModel : IStatefullObject<GenExpandHistoryInfo>
    {
        private readonly IGenExpandProcessor _genExpandProcessor;
        private readonly IGenExpandHistoryManager _localHistoryManager;
        private GenExpandHistoryInfo _currentGenExpandInfo;
        
        public GenExpandStatefullModel(GenExpandHistoryInfo genEraseHistoryInfo, IGenExpandHistoryManager historyManager)
        {
            _genExpandProcessor = historyManager?.GenExpandProcessor;
            _localHistoryManager = historyManager;
            _currentGenExpandInfo = genEraseHistoryInfo;
        }

        public Task<IMemento<GenExpandHistoryInfo>> SetStateAsync(IMemento<GenExpandHistoryInfo> genExpandInfo)
        {
            var oldState = _currentGenExpandInfo;
            _currentGenExpandInfo = genExpandInfo.GetData();
            if (!string.IsNullOrEmpty(_currentGenExpandInfo.StateId))
            {
                _genExpandProcessor?.RestoreState(_currentGenExpandInfo.StateId);
            }
            _localHistoryManager.StateChanged(_currentGenExpandInfo);
            return Task.FromResult<IMemento<GenExpandHistoryInfo>>(new Memento<GenExpandHistoryInfo>(oldState));
        }

        public void MergeState(IMemento<GenExpandHistoryInfo> memento)
        {

        }
    }
}
