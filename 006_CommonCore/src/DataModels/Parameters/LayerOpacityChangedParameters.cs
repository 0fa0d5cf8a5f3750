/*
 * Immutable payload that pairs the layer object with its new opacity as a double; no range is
 * enforced, so any value the caller sends passes through.
 */
using Common.Core.Interfaces;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerOpacityChanged.
    /// </summary>
    public class LayerOpacityChangedParameters
    {
        public LayerOpacityChangedParameters(ILayer layer, double opacity)
        {
            Layer = layer;
            Opacity = opacity;
        }

        public ILayer Layer { get; }
        public double Opacity { get; }
    }
}
