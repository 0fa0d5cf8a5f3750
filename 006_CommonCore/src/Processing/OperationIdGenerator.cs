/*
 * Issues increasing long operation identifiers through atomic counter updates, restarting after
 * long.MaxValue.
 */
using System.Threading;
using Common.Core.Interfaces;

namespace Common.Core.Processing
{
    public class OperationIdGenerator : IOperationIdGenerator
    {
        #region Variables

        private long _lastID = long.MinValue;

        #endregion Variables

        /// <summary>
        /// Получить идентификатор операции
        /// </summary>
        public long GetId()
        {
            // At long.MaxValue the counter resets to long.MinValue and MaxValue is returned, so
            // the next call yields long.MinValue + 1.
            if (Interlocked.CompareExchange(ref _lastID, long.MinValue, long.MaxValue) == long.MaxValue)
                return long.MaxValue;

            return Interlocked.Increment(ref _lastID);
        }
    }
}
