/*
 * Runs CancelBrush on the manager when one is given and returns true in every case. The bool
 * result therefore never tells whether a cancel took place.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class CancelBrushOperation : ProcessingOperationWaitable<bool>
    {
        #region Ctor
        public CancelBrushOperation() : base()
        {
        }
        
        #endregion

        #region Protected methods

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.CancelBrush();
            }

            return true;
        }
        #endregion
    }
}
