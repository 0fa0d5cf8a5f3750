/*
 * Calls CancelCloneAndStampBrush only when the manager is a ProcessingCloneAndStamp. The result is
 * true in every case, so it does not show whether a cancel happened.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CancelCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.CancelCloneAndStampBrush();
            }

            return true;
        }

        #endregion

        #region Ctor

        public CancelCloneAndStampBrushOperation() : base()
        {
        }

        #endregion
    }
}
