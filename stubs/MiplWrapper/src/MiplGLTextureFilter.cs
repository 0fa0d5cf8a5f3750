// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project.
namespace MiplWrapper
{
    public enum MiplGLTextureFilter
    {
        MIPL_FILTER_NEAREST,
        MIPL_FILTER_BILINEAR
    }
}
