/*
 * A waitable operation that turns rendering back on and reports true when done.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    public class ResumeRenderOperation : ProcessingOperationWaitable<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager.ResumeRender();
            return true;
        }
    }
}
