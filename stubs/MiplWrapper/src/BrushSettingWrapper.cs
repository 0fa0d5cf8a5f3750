// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: brush settings.
namespace MiplWrapper
{
    public class BrushSettingWrapper
    {
        public float Radius { get; set; }
        public float Softness { get; set; }
        public float Opacity { get; set; }
    }
}
