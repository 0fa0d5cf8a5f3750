// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: HDR merge settings.
namespace MiplWrapper
{
    public class HDRSettingWrapper
    {
        public bool Denoise { get; set; }
        public bool Deghost { get; set; }
        public int DeghostReferenceImageIndex { get; set; }
        public bool SingleImageHDR { get; set; }
        public bool fullOpen { get; set; }
    }
}
