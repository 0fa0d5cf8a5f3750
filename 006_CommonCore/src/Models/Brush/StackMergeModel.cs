/*
 * Records history for brush-style edits in two ways. StoreStateForEdit passes everything to the
 * composer's full edit restore recording. StoreStateForLayer handles an adjustment layer and does
 * nothing for a null model. A new layer is saved to history by the composer directly. An existing
 * layer is snapshotted, and an undo/redo pair named after it is recorded with the image operation
 * manager without being run.
 */
using Common.Core.Models.History;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using System.Threading.Tasks;

namespace Common.Core.Models.Brush
{
    public class StackMergeModel
    {
        public void StoreStateForEdit(IImageComposer composer, string editId, string initStoreEditId, System.Action<string> updateAction, bool discardChanges, string toolName)
        {
            composer?.RecordRestoreEditFully(editId, initStoreEditId, discardChanges, updateAction, toolName);
        }

        public void StoreStateForLayer(IImageComposer composer, ILayerModel brushLayerModel, IImageOperationManager imageOperationManager, string initStoreStateId)
        {
            if (brushLayerModel != null)
            {
                if (brushLayerModel.IsNewLayer)
                {
                    composer?.SaveAdjustmentLayerToHistory(brushLayerModel.Id);
                    return;
                }

                // Undo restores initStoreStateId, taken before the edit, and redo restores the
                // state just stored. Both look the layer up by id at call time, so if the layer is
                // missing they only dump state.
                var layerId = brushLayerModel.Id;
                var newValue = brushLayerModel.StoreAdjustmentLayerState();
                var oldValue = initStoreStateId;

                Task undo()
                {
                    composer.GetLayerById(layerId)?.RestoreAdjustmentLayerState(oldValue);

                    composer.DumpState(false);
                    return Task.CompletedTask;
                }

                Task redo()
                {
                    composer.GetLayerById(layerId)?.RestoreAdjustmentLayerState(newValue);

                    composer.DumpState(false);
                    return Task.CompletedTask;
                }

                composer.DumpState(false);

                imageOperationManager.RecordActionWithoutExecute(redo, undo, GetHistoryActionName(brushLayerModel.Name));
            }
        }

        private string GetHistoryActionName(string name)
        {
            return $"Modify \"{name}\"";
        }
    }
}
