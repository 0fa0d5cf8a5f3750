using Common.Core.Interfaces;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// StatefullModel для операций изменения параметров
    /// Применяется, например, при изменении параметра тени сдвига
    /// </summary>
    public class ParamStatefullModel : IStatefullObject<double>
    {
        /// <summary>
        /// Undo and redo for a double parameter. For example, with a current value of 0.3 and an
        /// applied value of 0.7, the callback gets 0.7 and the returned memento holds 0.3.
        /// </summary>
        private readonly IImageComposer _composer;
        private double _currentInfo;

        private System.Action<double> _paramChanged;

        /// <summary>
        /// Creates an instance of <see cref="ParamStatefullModel" />.
        /// </summary>
        /// <param name="currentInfo">The current information.</param>
        /// <param name="localHistoryManager">The local history manager.</param>
        /// <param name="paramChanged">The parameter changed.</param>
        public ParamStatefullModel ( double currentInfo , ILocalHistoryManager localHistoryManager , System.Action<double> paramChanged )
        {
            _composer = localHistoryManager?.ImageComposer;

            _currentInfo = currentInfo;

            _paramChanged = paramChanged;
        }

        /// <summary>
        /// Установка состояния
        /// </summary>
        /// <param name="stateInfo">новое значение параметра</param>
        /// <returns>предыдущий элемент с истории</returns>
        public System.Threading.Tasks.Task<IMemento<double>> SetStateAsync ( IMemento<double> stateInfo )
        {
            // Saved before the overwrite so that the returned memento restores it.
            double prevCurrentInfo = _currentInfo;

            _currentInfo = stateInfo.GetData();

            // The callback receives the new value; a null callback is skipped.
            _paramChanged?.Invoke(_currentInfo);

            return System.Threading.Tasks.Task.FromResult<IMemento<double>>(new Memento<double>(prevCurrentInfo));
        }
    }
}
