// Stand-in for the SharpGL OpenGL library (plain: it draws nothing), written for this project: the arguments of a render call.
namespace SharpGL.SceneGraph
{
    public class OpenGLEventArgs : System.EventArgs
    {
        public OpenGLEventArgs(OpenGL gl)
        {
            OpenGL = gl;
        }

        public OpenGL OpenGL { get; }
    }
}
