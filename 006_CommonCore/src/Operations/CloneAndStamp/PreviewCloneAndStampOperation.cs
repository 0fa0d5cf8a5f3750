/*
 * Keeps one point from construction. It passes that point to PreviewCloneAndStamp only when the
 * manager is a ProcessingCloneAndStamp, and the bool result is always true.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class PreviewCloneAndStampOperation : CloneAndStampOperationBase<bool>
    {
        #region Properties
        private Point Point
        {
            get;
        }
        #endregion

        #region Ctor

        public PreviewCloneAndStampOperation(Point point)
        {
            Point = point;
        }
        
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.PreviewCloneAndStamp(Point);
            }

            return true;
        }
        #endregion        
    }
}
