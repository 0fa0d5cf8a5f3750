/*
 * Calls FinishCloneAndStampBrush only when CanExecute accepts the manager. It returns true whether
 * or not the call was made.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class FinishCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.FinishCloneAndStampBrush();
            }

            return true;
        }
        #endregion

        #region Ctor

        public FinishCloneAndStampBrushOperation() : base()
        {
        }

        #endregion
    }
}
