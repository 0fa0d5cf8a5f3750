/*
 * Pairs a value with a priority and records whether the value has been read. Reading ItemData sets
 * IsDataUsed, and no code sets the flag back to false.
 */
namespace Common.Core.Tasks.OperationItems
{
    public class PriorityQueueItem<T>
    {
        #region Properties

        public int Priority { get; internal set; }
        public T ItemData => GetData();
        public bool IsDataUsed => _isDataUsed;

        #endregion

        #region Fields

        private readonly T _itemData;

        /// <summary>
        /// Volatile so that a read made on one thread is seen through IsDataUsed on other threads.
        /// </summary>
        private volatile bool _isDataUsed;

        #endregion

        #region Constructors

        public PriorityQueueItem(int priority, T data)
        {
            Priority = priority;
            _itemData = data;
        }

        #endregion

        #region Methods

        private T GetData()
        {
            _isDataUsed = true;
            return _itemData;
        }

        #endregion
    }
}
