// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: how a texture is placed when drawn.
namespace MiplWrapper
{
    public class MiplGLImageOrientation
    {
        public MiplGLImageOrientation(float angle, bool hFlip, bool vFlip, float scale, float posX, float posY)
        {
        }

        public void SetNeedConvertion(bool needConvertion)
        {
        }

        public void SetMask(bool isMask)
        {
        }
    }
}
