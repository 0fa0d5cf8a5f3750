/*
 * Calls CancelPreviewCloneAndStamp only when the processing object passes CanExecute. The bool
 * result is always true.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CancelPreviewCloneAndStampOperation : CloneAndStampOperationBase<bool>
    {
        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.CancelPreviewCloneAndStamp();
            }

            return true;
        }

        #endregion

        #region Ctor

        public CancelPreviewCloneAndStampOperation() : base()
        {
        }

        #endregion
    }
}
