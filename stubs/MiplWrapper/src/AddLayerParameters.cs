// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: where and how a layer is added.
namespace MiplWrapper
{
    public class AddLayerParameters
    {
        public AddLayerParameters(uint layerAfterId, bool doInvertCrop, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            LayerAfterId = layerAfterId;
            DoInvertCrop = doInvertCrop;
            ImageMappingMode = imageMappingMode;
            IgnoreRotation = ignoreRotation;
        }

        public uint LayerAfterId { get; }
        public bool DoInvertCrop { get; }
        public ImageMappingModes ImageMappingMode { get; }
        public bool IgnoreRotation { get; }
    }
}
