// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: white balance of an image.
namespace MiplWrapper
{
    public class TemperatureTintData
    {
        public float Temperature { get; set; }
        public float Tint { get; set; }
    }
}
