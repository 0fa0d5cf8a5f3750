/*
 * A waitable operation that turns rendering off and reports true when done.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class DisableRenderOperation : ProcessingOperationWaitable<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager.DisableRender();
            return true;
        }
    }
}
