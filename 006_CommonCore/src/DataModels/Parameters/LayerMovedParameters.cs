/*
 * Immutable payload of a layer move given only as uint IDs, the layer that moved and the layer it
 * was moved over, with no range checks.
 */
namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerMoved.
    /// </summary>
    public class LayerMovedParameters
    {
        public LayerMovedParameters(uint layerID, uint movedOverLayerID)
        {
            LayerID = layerID;
            MovedOverLayerID = movedOverLayerID;
        }

        public uint LayerID { get; }
        public uint MovedOverLayerID { get; }
    }
}
