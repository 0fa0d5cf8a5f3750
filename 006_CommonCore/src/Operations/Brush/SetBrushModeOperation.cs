/*
 * Keeps a brush mode from construction. On Execute it passes that mode to the manager's
 * SetBrushMode, and it skips the call when no manager is given.
 */
using MiplWrapper;
using System.Windows;
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    internal class SetBrushModeOperation : ProcessingOperation
    {
        #region Properties
        private BrushModeEnum BrushMode
        {
            get;
            set;
        }
        #endregion

        #region Ctor
        public SetBrushModeOperation(BrushModeEnum brushMode)
        {
            BrushMode = brushMode;
        }
        
        #endregion

        #region Overrides
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager != null)
            {
                processingManager.SetBrushMode(BrushMode);
            }           
        }
        #endregion
    }
}
