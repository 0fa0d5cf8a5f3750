/*
 * Calls ResetCloneAndStampBrush only when CanExecute accepts the manager. It returns true in every
 * case, including when nothing was reset.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class ResetCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.ResetCloneAndStampBrush();
            }

            return true;
        }

        #endregion

        #region Ctor

        public ResetCloneAndStampBrushOperation() : base()
        {
        }

        #endregion
    }
}
