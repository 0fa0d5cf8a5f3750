// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a copied processor with its layers and crop.
using System.Collections.Generic;

namespace MiplWrapper
{
    public class CopyProcessorData
    {
        public MiplImageProcessor Processor { get; set; }
        public List<CopyProcessorLayer> Layers { get; set; }
        public CropSettingWrapper cropSetting { get; set; }
    }
}
