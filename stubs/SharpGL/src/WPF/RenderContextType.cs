// Stand-in for the SharpGL OpenGL library, written for this project: how a bitmap renders.
namespace SharpGL.WPF
{
    public enum RenderContextType
    {
        FBO
    }
}
