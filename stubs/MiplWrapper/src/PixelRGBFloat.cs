// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: one pixel in float RGB.
namespace MiplWrapper
{
    public class PixelRGBFloat
    {
    }
}
