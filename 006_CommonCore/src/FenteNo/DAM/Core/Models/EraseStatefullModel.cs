/*
 * Swaps the applied eraser state during history navigation. The stored EraseHistoryInfo is
 * replaced by the memento's data. The composer restores the named erase and then the mask, and the
 * local history manager is told of the new state. The info held before the call comes back in a
 * memento, which lets the caller apply it later to step the other way.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.State;
using Common.Core.Models.Brush;
using Common.Infrastructure.ImageProcessing.Composer;
namespace FenteNo.DAM.Core.Models {
    public class EraseStatefullModel : IStatefullObject<EraseHistoryInfo> {
        private readonly IImageComposer _composer;
        private readonly ILocalHistoryManager _localHistoryManager;
        private readonly IHistoryNavigator _historyNavigator;
        private EraseHistoryInfo _currentEraseInfo;

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        /// <param name="eraseHistoryInfo">информация для отката и применения операции ластика</param>
        public EraseStatefullModel ( EraseHistoryInfo eraseHistoryInfo, ILocalHistoryManager localHistoryManager )
        {
            _composer = localHistoryManager?.ImageComposer;
            _historyNavigator = localHistoryManager?.HistoryNavigator;
            _localHistoryManager = localHistoryManager;
            _currentEraseInfo = eraseHistoryInfo;
        }

        /// <summary>
        /// Установка состояния
        /// </summary>
        /// <param name="eraseInfo">информация об операции ластика</param>
        /// <returns>предыдущий элемент истории</returns>
        public System.Threading.Tasks.Task<IMemento<EraseHistoryInfo>> SetStateAsync ( IMemento<EraseHistoryInfo> eraseInfo )
        {
            // Kept before the swap; this is what the returned memento carries.
            EraseHistoryInfo prevCurrentInfo = _currentEraseInfo;

            _currentEraseInfo = eraseInfo.GetData();

            // The erase restore is skipped when EraseId is null or empty, but RestoreMask below
            // still runs with whatever MaskId the info holds.
            if( !string.IsNullOrEmpty(_currentEraseInfo.EraseId) )
            {
                _composer?.RestoreErase(_currentEraseInfo.EraseId);
            }

            _composer.RestoreMask(_currentEraseInfo.MaskId);

            _localHistoryManager.StateChanged(_currentEraseInfo);

            return System.Threading.Tasks.Task.FromResult<IMemento<EraseHistoryInfo>>(new Memento<EraseHistoryInfo>(prevCurrentInfo));
        }
    }
}
