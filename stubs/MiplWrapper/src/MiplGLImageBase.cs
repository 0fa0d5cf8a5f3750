// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: an image ready for a GL texture.
// Holds no pixels: only its size.
namespace MiplWrapper
{
    public abstract class MiplGLImageBase
    {
        private readonly uint _width;
        private readonly uint _height;

        protected MiplGLImageBase(uint width, uint height)
        {
            _width = width;
            _height = height;
        }

        public uint width() => _width;

        public uint height() => _height;

        public uint requested_image_width() => _width;

        public uint requested_image_height() => _height;

        public bool isMelissaRGB() => false;

        public MiplGLTextureFormat getDataFormat() => MiplGLTextureFormat.MIPL_DATATYPE_ARGB32;
    }
}
