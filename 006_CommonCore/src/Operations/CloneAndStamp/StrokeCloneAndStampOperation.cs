/*
 * Keeps one point from construction. It passes that point to StrokeCloneAndStamp only when
 * CanExecute accepts the manager, and it returns true in every case.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class StrokeCloneAndStampOperation : CloneAndStampOperationBase<bool>
    {
        #region Properties
        private Point Point
        {
            get;
        }
        #endregion

        #region Ctor

        public StrokeCloneAndStampOperation(Point point)
        {
            Point = point;
        }
        
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.StrokeCloneAndStamp(Point);
            }

            return true;
        }

        #endregion        
    }
}
