/*
 * Applies a stored masking state when history moves. The info from the memento becomes
 * CurrentHistoryInfo, the composer restores its mask, the current layer's mask flag is set to
 * match, and the local history manager is notified. The info that was replaced is returned in a
 * memento so a later call can restore it.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;
using System.Threading.Tasks;
namespace FenteNo.DAM.Core.Models {
    public class MaskingStatefullModel : IStatefullObject<IMaskingLocalHistoryInfo> {
        protected readonly IImageComposer _composer;
        protected readonly ILocalHistoryManager _localHistoryManager;
        protected readonly IImageOperationManager _imageOperationManager;
        protected readonly IHistoryNavigator _historyNavigator;

        /// <summary>
        /// Settable from outside; whatever it holds when SetStateAsync next runs is what that call
        /// returns as the previous state.
        /// </summary>
        public IMaskingLocalHistoryInfo CurrentHistoryInfo {
            get;
            set;
        }

        public MaskingStatefullModel ( IMaskingLocalHistoryInfo localHistory, ILocalHistoryManager localHistoryManager ) {
            _composer = localHistoryManager?.ImageComposer;
            _imageOperationManager = localHistoryManager?.ImageOperationManager;
            _historyNavigator = localHistoryManager?.HistoryNavigator;
            _localHistoryManager = localHistoryManager;
            CurrentHistoryInfo = localHistory;
        }

        public Task<IMemento<IMaskingLocalHistoryInfo>> SetStateAsync ( IMemento<IMaskingLocalHistoryInfo> localHistory ) {
            IMaskingLocalHistoryInfo prevCurrentInfo = CurrentHistoryInfo;

            CurrentHistoryInfo = localHistory.GetData();

            _composer.RestoreMask(CurrentHistoryInfo.MaskId);
            // Skipped when the composer has no current layer; the mask restore above still
            // happens.
            _composer.CurrentLayer?.SetHasMask(CurrentHistoryInfo.HasMask);

            _localHistoryManager.StateChanged(CurrentHistoryInfo);

            return Task.FromResult<IMemento<IMaskingLocalHistoryInfo>>(new Memento<IMaskingLocalHistoryInfo>(prevCurrentInfo));
        }
    }
}
