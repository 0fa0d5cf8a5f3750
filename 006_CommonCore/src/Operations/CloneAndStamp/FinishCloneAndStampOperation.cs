/*
 * Ends a clone-and-stamp brush session and returns a new Guid, or the empty Guid when it cannot
 * run.
 */
using Common.Core.Interfaces;
using System;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class FinishCloneAndStampOperation : CloneAndStampOperationBase<Guid>
    {
        protected override Guid ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                // A fresh Guid is made for each finish that runs, and only that call returns it.
                var guid = Guid.NewGuid();

                processingManager.FinishCloneAndStampBrush();
                return guid;
            }
            return Guid.Empty;
        }
    }
}
