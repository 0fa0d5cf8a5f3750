/*
 * Calls ResetBrush on the manager when one is supplied. ExecuteOperation returns true whether or
 * not a manager was present.
 */
using MiplWrapper;
using System.Windows;

using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class ResetBrushOperation : ProcessingOperationWaitable<bool>
    {
        #region Ctor

        public ResetBrushOperation()
        {
        }

        #endregion
        
        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended operationManager)
        {
            if (operationManager != null)
            {
                operationManager.ResetBrush();
            }          

            return true;
        }

        #endregion        
    }
}
