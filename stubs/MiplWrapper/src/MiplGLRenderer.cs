// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: draws textures with GL.
// No GL is loaded: drawing does nothing and each new texture gets the next id.
using System.Threading;

namespace MiplWrapper
{
    public static class MiplGLRenderer
    {
        private static int _lastTextureId;

        public static int Init()
        {
            return 1;
        }

        public static void SetColorProfile(string colorProfile)
        {
        }

        public static uint CreateDynamicTexture(uint width, uint height, MiplGLTextureFormat format,
            MiplGLTextureFilter minFilter, MiplGLTextureFilter magFilter)
        {
            return (uint)Interlocked.Increment(ref _lastTextureId);
        }

        public static void UpdateTexture(uint textureId, MiplGLImageBase image, uint offsetX, uint offsetY)
        {
        }

        public static void DeletePixelBufferObject(uint id)
        {
        }

        public static void DrawFullscreenTexturedQuad(uint textureId, float winWidth, float winHeight,
            uint rectWidth, uint rectHeight, MiplGLImageOrientation orientation)
        {
        }

        public static void DrawCompare(uint textureId, uint originalTextureId, float splitterPosition,
            float winWidth, float winHeight, uint rectWidth, uint rectHeight, MiplGLImageOrientation orientation)
        {
        }
    }
}
