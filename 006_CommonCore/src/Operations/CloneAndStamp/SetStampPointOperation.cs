/*
 * Keeps one point from construction. It passes that point to SetStampPoint only when CanExecute
 * accepts the manager, and the bool result is always true.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetStampPointOperation : CloneAndStampOperationBase<bool>
    {
        #region Properties
        private Point Point
        {
            get;
        }
        #endregion

        #region Ctor

        public SetStampPointOperation(Point point)
        {
            Point = point;
        }
        
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.SetStampPoint(Point);
            }

            return true;
        }
        #endregion        
    }
}
