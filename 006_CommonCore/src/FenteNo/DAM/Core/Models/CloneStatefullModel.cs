/*
 * Replays a clone-stamp state from undo/redo history. It keeps the CloneHistoryInfo that is
 * currently applied. When it is handed another one, it restores the named clone and stamp on the
 * image composer and sets both the clone point and the stamp point. Each call swaps in the new
 * info and returns the old one in a memento, so history can pass it back later to reverse the
 * step. After the composer work, the new info is reported to the local history manager.
 */
using Common.Core.Interfaces;
using Common.Core.Models.State;
using Common.Core.Models.Brush;
using Common.Infrastructure.ImageProcessing.Composer;
namespace FenteNo.DAM.Core.Models {
    public class CloneStatefullModel : IStatefullObject<CloneHistoryInfo> {
        private readonly IImageComposer _composer;
        private readonly ILocalHistoryManager _localHistoryManager;
        private CloneHistoryInfo _currentInfo;

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        /// <param name="cloneHistoryInfo">информация для отката и применения операции клонирования</param>
        /// <param name="localHistoryManager">локальная история</param>
        public CloneStatefullModel ( CloneHistoryInfo cloneHistoryInfo , ILocalHistoryManager localHistoryManager )
        {
            _composer = localHistoryManager?.ImageComposer;
            _localHistoryManager = localHistoryManager;
            _currentInfo = cloneHistoryInfo;
        }

        /// <summary>
        /// Установка состояния
        /// </summary>
        /// <param name="cloneInfo">информация об операции клонирования</param>
        /// <returns>предыдущий элемент с истории</returns>
        public System.Threading.Tasks.Task<IMemento<CloneHistoryInfo>> SetStateAsync ( IMemento<CloneHistoryInfo> cloneInfo )
        {
            // Captured before the overwrite so that the returned memento holds the state being
            // left.
            CloneHistoryInfo prevCurrentInfo = _currentInfo;

            _currentInfo = cloneInfo.GetData();

            // A null or empty CloneId skips all three composer calls, so only the stored info
            // changes; the manager is still notified.
            if( !string.IsNullOrEmpty(_currentInfo.CloneId) )
            {
                _composer.RestoreCloneAndStamp(_currentInfo.CloneId);
                _composer.SetClonePoint(_currentInfo.ClonePoint);
                _composer.SetStampPoint(_currentInfo.StampPoint);
            }


            _localHistoryManager.StateChanged(_currentInfo);

            return System.Threading.Tasks.Task.FromResult<IMemento<CloneHistoryInfo>>(new Memento<CloneHistoryInfo>(prevCurrentInfo));
        }
    }
}
