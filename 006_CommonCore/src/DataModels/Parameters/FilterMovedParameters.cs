/*
 * Immutable payload of a filter move, given only as uint IDs: the layer, the filter that moved and
 * the filter it was moved over; none of them is validated here.
 */
namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.FilterMoved.
    /// </summary>
    public class FilterMovedParameters
    {
        public FilterMovedParameters(uint layerID, uint filterID, uint movedOverFilterID)
        {
            LayerID = layerID;
            FilterID = filterID;
            MovedOverFilterID = movedOverFilterID;
        }

        public uint LayerID { get; }
        public uint FilterID { get; }
        public uint MovedOverFilterID { get; }
    }
}
