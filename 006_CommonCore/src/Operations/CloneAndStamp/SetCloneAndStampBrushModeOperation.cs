/*
 * Keeps a brush mode from construction. It passes the mode to SetCloneAndStampBrushMode only when
 * the manager is a ProcessingCloneAndStamp; for other managers it skips the call and still returns
 * true.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;
using System.Windows;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class SetCloneAndStampBrushModeOperation : CloneAndStampOperationBase<bool>
    {
        #region Properties
        private BrushModeEnum BrushMode 
        { 
            get;
        }
        #endregion

        #region Ctor

        public SetCloneAndStampBrushModeOperation(BrushModeEnum brushMode) : base()
        {
            BrushMode = brushMode;
        }

        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.SetCloneAndStampBrushMode(BrushMode);
            }
            return true;
        }
        #endregion        
    }
}
