/*
 * Immutable payload of a new layer: the layer object itself plus a uint AfterLayerID that names
 * another layer, both stored unchecked.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerAdded.
    /// </summary>
    public class LayerAddedParameters
    {
        public LayerAddedParameters(ILayer layer, uint afterLayerID)
        {
            Layer = layer;
            AfterLayerID = afterLayerID;
        }

        public ILayer Layer { get; }
        public uint AfterLayerID { get; }
    }
}
