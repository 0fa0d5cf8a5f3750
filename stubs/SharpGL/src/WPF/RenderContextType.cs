// Stand-in for the SharpGL OpenGL library (plain: it draws nothing), written for this project: how a bitmap renders.
namespace SharpGL.WPF
{
    public enum RenderContextType
    {
        FBO
    }
}
