// Stand-in for the MiplWrapper image engine library, written for this project: one pixel in float RGB.
namespace MiplWrapper
{
    public class PixelRGBFloat
    {
    }
}
