/*
 * Immutable payload that pairs the layer object with its new blend mode, a MiplBlendMode value
 * from the MiplWrapper library; the layer reference is stored as passed.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerBlendModeChanged.
    /// </summary>
    public class LayerBlendModeChangedParameters
    {
        public LayerBlendModeChangedParameters(ILayer layer, MiplBlendMode blendMode)
        {
            Layer = layer;
            BlendMode = blendMode;
        }

        public ILayer Layer { get; }
        public MiplBlendMode BlendMode { get; }
    }
}
