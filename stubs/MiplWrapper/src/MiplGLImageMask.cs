// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a mask ready for a GL texture.
namespace MiplWrapper
{
    public class MiplGLImageMask : MiplGLImageBase
    {
        public MiplGLImageMask(float value, uint width, uint height) : base(width, height)
        {
        }
    }
}
