// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: mask settings.
namespace MiplWrapper
{
    public class MaskSettingWrapper
    {
        public float Feather { get; set; }
        public float Density { get; set; }
    }
}
