/*
 * Shared base for the clone-and-stamp operations. CanExecute is true only for a
 * ProcessingCloneAndStamp; any other type, or null, is false.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public abstract class CloneAndStampOperationBase<T> : ProcessingOperationWaitable<T>
    {
        #region Protected

        protected bool CanExecute(IProcessingExtended processing)
        {
            return processing is ProcessingCloneAndStamp;
        }

        #endregion

        #region Ctor

        protected CloneAndStampOperationBase()
        {
        }

        #endregion
    }
}
