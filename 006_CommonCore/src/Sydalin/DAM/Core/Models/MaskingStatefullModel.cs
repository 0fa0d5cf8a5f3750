/*
 * Base undo/redo state holder for masking steps. It takes the composer, operation manager and
 * history navigator from the local history manager and shares them with subclasses. SetStateAsync
 * swaps in the memento's info, restores its mask in the composer, notifies the history manager and
 * returns a memento of the replaced info. The edit state id is fixed at construction, and
 * MergeState records a restore of it in the composer.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class MaskingStatefullModel : IStatefullObject<IMaskingLocalHistoryInfo>
    {
        protected readonly IImageComposer _composer;
        protected readonly ILocalHistoryManager _localHistoryManager;
        protected readonly IImageOperationManager _imageOperationManager;
        protected readonly IHistoryNavigator _historyNavigator;

        protected readonly string _editStateId;

        /// <summary>
        /// Public and settable, so outside code can replace the info that the next SetStateAsync
        /// hands back as the old state.
        /// </summary>
        public IMaskingLocalHistoryInfo CurrentHistoryInfo { get; set; }

        public MaskingStatefullModel(IMaskingLocalHistoryInfo localHistory, string editStateId, ILocalHistoryManager localHistoryManager)
        {
            _composer = localHistoryManager?.ImageComposer;
            _imageOperationManager = localHistoryManager?.ImageOperationManager;
            _historyNavigator = localHistoryManager?.HistoryNavigator;
            _localHistoryManager = localHistoryManager;

            _editStateId = editStateId;
            CurrentHistoryInfo = localHistory;
        }

        public Task<IMemento<IMaskingLocalHistoryInfo>> SetStateAsync(IMemento<IMaskingLocalHistoryInfo> localHistory)
        {
            var oldState = CurrentHistoryInfo;
            CurrentHistoryInfo = localHistory.GetData();

            _composer.RestoreMask(CurrentHistoryInfo.MaskId);

            _localHistoryManager.StateChanged(CurrentHistoryInfo);

            return Task.FromResult<IMemento<IMaskingLocalHistoryInfo>>(new Memento<IMaskingLocalHistoryInfo>(oldState));
        }

        public virtual void MergeState(IMemento<IMaskingLocalHistoryInfo> state)
        {                
            // The memento argument is not used; only the id given at construction is recorded.
            _composer?.RecordRestoreEdit(_editStateId);
        }
    }
}
