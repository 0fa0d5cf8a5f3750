/*
 * Immutable payload of a filter removal that carries only two uint IDs, the layer's and the
 * removed filter's, with no filter object attached.
 */
namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterRemoved.
    /// </summary>
    public class FilterRemovedParameters
    {
        public FilterRemovedParameters(uint layerID, uint removedFilterID)
        {
            LayerID = layerID;
            RemovedFilterID = removedFilterID;
        }

        public uint LayerID { get; }
        public uint RemovedFilterID { get; }
    }
}
