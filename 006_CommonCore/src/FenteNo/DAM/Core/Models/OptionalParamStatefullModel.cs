using Common.Core.Interfaces;
using Common.Core.Models.State;
using Common.Infrastructure.ImageProcessing.Composer;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// StatefullModel для операций изменения любых параметров, не требующих перерасчёта слоёв
    /// Например, установка параметра marker для градиента или линии.
    /// </summary>
    /// <seealso cref="IStatefullObject&lt;System.Object&gt;" />
    public class OptionalParamStatefullModel : IStatefullObject<object>
    {
        /// <summary>
        /// Undo and redo for a parameter change that needs no layer recalculation. The value is
        /// passed through the callback as an untyped object.
        /// </summary>
        private readonly IImageComposer _composer;
        private object _currentInfo;

        private System.Action<object> _paramChanged;

        /// <summary>
        /// Creates an instance of <see cref="OptionalParamStatefullModel"/>.
        /// </summary>
        /// <param name="currentInfo">The current information.</param>
        /// <param name="localHistoryManager">The local history manager.</param>
        /// <param name="paramChanged">The parameter changed.</param>
        public OptionalParamStatefullModel ( object currentInfo , ILocalHistoryManager localHistoryManager , System.Action<object> paramChanged )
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
        public System.Threading.Tasks.Task<IMemento<object>> SetStateAsync ( IMemento<object> stateInfo )
        {
            // The old value goes into the returned memento, so applying it sets the parameter
            // back.
            object prevCurrentInfo = _currentInfo;

            _currentInfo = stateInfo.GetData();

            // A null callback only updates the stored value, and the memento swap still works.
            _paramChanged?.Invoke(_currentInfo);

            return System.Threading.Tasks.Task.FromResult<IMemento<object>>(new Memento<object>(prevCurrentInfo));
        }
    }
}
