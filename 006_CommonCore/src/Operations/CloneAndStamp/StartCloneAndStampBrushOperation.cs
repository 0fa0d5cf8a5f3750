/*
 * Calls StartCloneAndStampBrush only when the manager is a ProcessingCloneAndStamp. It returns
 * true whether or not the brush was started.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class StartCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.StartCloneAndStampBrush();
            }

            return true;
        }

        #endregion

        #region Ctor

        public StartCloneAndStampBrushOperation() : base()
        {
        }

        #endregion
    }
}
