using Common.Core.Tasks.OperationItems;
using System.Threading;

namespace Common.Core.Tasks.Processors
{
    /// <summary>
    /// An attempt to implement a thread that stores a thread even in the idle state and periodically wakes up.
    /// </summary>
    public class ResidentOperationsProcessor: OperationsProcessorBase
    {
        #region Constructors

        /// <summary>
        /// Starts the thread right away instead of waiting for the first item, so the worker stays
        /// resident and wakes on each idle timeout.
        /// </summary>
        public ResidentOperationsProcessor(ThreadPriority threadPriority, IOperationItemProvider operationProvider)
            : base(threadPriority, operationProvider)
        {
            StartThread();
        }

        #endregion
    }
}
