/*
 * Two shared LayerInfo presets, both of copy type, differing only in the boolean constructor
 * argument.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Core.DataModels.Layers
{
    public static class DefaultLayerInfo
    {
        public static LayerInfo RawLayerInfo { get; } = new LayerInfo(LayerTypeEnum.Copy, true);
        public static LayerInfo JpgLayerInfo { get; } = new LayerInfo(LayerTypeEnum.Copy, false);
    }
}
