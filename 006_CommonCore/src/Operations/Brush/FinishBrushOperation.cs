/*
 * Ends the current brush through the processing manager and then runs an optional callback
 * supplied at construction.
 */
using MiplWrapper;
using System;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class FinishBrushOperation : ProcessingOperation
    {
        #region Properties
        private Action _onFinishBrush;
        #endregion

        #region Ctor
        public FinishBrushOperation(Action action = null)
        {
            _onFinishBrush = action;
        }

        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.FinishBrush();
            }

            // This sits outside the null check, so the callback runs even when the manager is
            // null. A null action is skipped.
            _onFinishBrush?.Invoke();
        }
        #endregion
    }
}
