// Stand-in for the SharpGL OpenGL library (plain: it draws nothing), written for this project: the GL calls the code makes.
// No OpenGL is loaded: the calls do nothing.
namespace SharpGL
{
    public class OpenGL
    {
        public const uint GL_DEPTH_BUFFER_BIT = 0x00000100;
        public const uint GL_COLOR_BUFFER_BIT = 0x00004000;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_ONE = 1;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;

        public void ClearColor(float red, float green, float blue, float alpha)
        {
        }

        public void Clear(uint mask)
        {
        }

        public void Enable(uint cap)
        {
        }

        public void Disable(uint cap)
        {
        }

        public void BlendFunc(uint sfactor, uint dfactor)
        {
        }

        public void DeleteTextures(int n, uint[] textures)
        {
        }
    }
}
