// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a rendered image ready for a GL texture.
namespace MiplWrapper
{
    public class MiplGLImage : MiplGLImageBase
    {
        internal MiplGLImage(uint width, uint height) : base(width, height)
        {
        }
    }
}
