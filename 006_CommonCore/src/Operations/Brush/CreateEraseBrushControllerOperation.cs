/*
 * Operation that stores a layer id at construction and, when executed, asks the processing manager
 * to create a brush controller for that layer.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class CreateEraseBrushControllerOperation : ProcessingOperation
    {
        private readonly uint _layerId;

        public CreateEraseBrushControllerOperation(uint layerID)
        {
            _layerId = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // A null manager turns execution into a no-op.
            if (processingManager == null)
                return;

            processingManager.CreateMiplBrushController(_layerId);
        }
    }
}
