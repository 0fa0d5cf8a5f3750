/*
 * Returns the full clone-and-stamp result image from a ProcessingCloneAndStamp manager. For any
 * other manager, or a null one, it returns null, so callers must handle a null image.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    public class CompleteCloneAndStampOperation : CloneAndStampOperationBase<IMiplImage>
    {
        #region Protected methods

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                return processingManager.GetCloneAndStampFullResult();
            }

            return null;
        }
        #endregion

        #region Ctor

        public CompleteCloneAndStampOperation() : base()
        {
        }

        #endregion
    }
}
