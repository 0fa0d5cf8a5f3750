/*
 * Calls StartBrush on the processing manager when one is given. It takes no parameters and
 * produces no result.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class StartBrushOperation : ProcessingOperation
    {
        #region Ctor

        public StartBrushOperation() : base()
        {
        }
        
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.StartBrush();
            }
        }

        #endregion
    }
}
