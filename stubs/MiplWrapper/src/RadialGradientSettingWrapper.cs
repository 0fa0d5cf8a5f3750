// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a radial gradient mask.
namespace MiplWrapper
{
    public class RadialGradientSettingWrapper
    {
        public System.Windows.Point CenterPoint { get; set; }
        public float RotationRadians { get; set; }
        public float AxesAspectRatio { get; set; }
        public float InnerRadius { get; set; }
        public float OuterRadius { get; set; }
        public bool DoInvert { get; set; }
    }
}
