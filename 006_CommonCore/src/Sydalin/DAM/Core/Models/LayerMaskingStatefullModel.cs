/*
 * Masking state holder for layers. Merging records the current layer's property change as an
 * undoable action rather than a composer edit restore.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.ImageProcessing.Layers;
using System.Threading.Tasks;

namespace Sydalin.DAM.Core.Models
{
    public class LayerMaskingStatefullModel : MaskingStatefullModel
    {
        public LayerMaskingStatefullModel(IMaskingLocalHistoryInfo localHistory, string editStateId, ILocalHistoryManager localHistoryManager)
            : base(localHistory, editStateId, localHistoryManager)
        {
        }

        public override void MergeState(IMemento<IMaskingLocalHistoryInfo> state)
        {
            ILayerModel layer = _composer?.CurrentLayer;

            if (layer != null)
            {
                string layerId = layer.Id;
                string newValue = layer.StoreLayerProperties();
                string oldValue = _editStateId;

                // The old value is the edit state id given at construction, and the new value is
                // the layer's properties stored now. Both closures first select the layer by its
                // id, so they apply to that layer even if another layer has become current.
                Task RepeateAction() { _historyNavigator.SelectLayer(layerId); _composer.CurrentLayer.RestoreLayerProperties(oldValue); return Task.CompletedTask; }
                Task Execute() { _historyNavigator.SelectLayer(layerId); _composer.CurrentLayer.RestoreLayerProperties(newValue); return Task.CompletedTask; }
                _imageOperationManager.RecordActionWithoutExecute(Execute, RepeateAction, null);
            }
        }
    }
}
