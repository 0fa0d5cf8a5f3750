namespace Common.Core.Models.State
{
    using Common.Core.Interfaces;

    /// <summary>
    /// Class that stores reverting operation and memento state that will allow us to revert the operation
    /// </summary>
    internal class RevertibleOperationResult : IRevertibleOperationResult
    {
        /// <summary>
        /// Constructor for RevertibleOperationResult object
        /// </summary>
        /// <param name="operation">reverting operation</param>
        /// <param name="memento">operation state</param>
        public RevertibleOperationResult(IRevertibleOperation operation, IMemento memento)
        {
            // A null operation marks a load or save point rather than an undoable step.
            this.State = memento;
            this.Operation = operation;
        }

        /// <summary>
        /// Operation state
        /// </summary>
        public IMemento State { get; }

        /// <summary>
        /// Revertible operation. If it is null, there is no operation (load\save action is done)
        /// </summary>
        public IRevertibleOperation Operation { get; }

        /// <summary>
        /// Inner result for the composition of the operations
        /// </summary>
        public IRevertibleOperationResult PartResult { get; set; }
    }
}
