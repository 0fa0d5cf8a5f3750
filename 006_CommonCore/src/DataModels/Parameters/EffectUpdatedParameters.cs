/*
 * Immutable payload of an effect update: the layer and the filter are given by their uint IDs, and
 * the new effect is kept as the reference passed in, not checked for null.
 */
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.EffectUpdated.
    /// </summary>
    public class EffectUpdatedParameters
    {
        public EffectUpdatedParameters(uint layerID, uint filterID, IEffectDTO updatedEffect)
        {
            LayerID = layerID;
            FilterID = filterID;
            UpdatedEffect = updatedEffect;
        }

        public uint LayerID { get; }
        public uint FilterID { get; }
        public IEffectDTO UpdatedEffect { get; }
    }
}
