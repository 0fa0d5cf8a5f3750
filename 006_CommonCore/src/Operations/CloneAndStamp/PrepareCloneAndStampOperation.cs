/*
 * Keeps a rectangle and a size from construction and passes them to PrepareCloneAndStamp. The
 * image that call returns becomes the result, and the result is null when the manager is null.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public class PrepareCloneAndStampOperation : ProcessingOperationWaitable<IMiplImage>
    {
        #region Properties
        private System.Drawing.Size ImageSize 
        { 
            get;
        }
        private System.Drawing.Rectangle ImageRect 
        { 
            get;
        }
        #endregion

        #region Ctor

        public PrepareCloneAndStampOperation(System.Drawing.Rectangle imageRect, System.Drawing.Size imageSize)
        {
            ImageSize = imageSize;
            ImageRect = imageRect;
        }
        
        #endregion
        
        #region Protected methods

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            if (processingManager == null)
            {
                return null;
            }
            // Only a null check guards this call, not CanExecute, so any non-null manager type is
            // used. The third argument is always true.
            return processingManager.PrepareCloneAndStamp(ImageRect, ImageSize, true);
        }

        #endregion        
    }
}
