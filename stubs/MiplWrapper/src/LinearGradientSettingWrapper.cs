// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a linear gradient mask.
namespace MiplWrapper
{
    public class LinearGradientSettingWrapper
    {
        public System.Windows.Point CenterPoint { get; set; }
        public float RotationRadians { get; set; }
        public float BlendDistance { get; set; }
        public bool DoSubtract { get; set; }
    }
}
