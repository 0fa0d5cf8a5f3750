// Stand-in for the SharpGL OpenGL library (plain: it draws nothing), written for this project: the shared GL context.
// No native context is made: both handles stay zero.
namespace SharpGL.WPF
{
    public class OpenGLContext
    {
        public System.IntPtr RenderContextHandle { get; } = System.IntPtr.Zero;

        public System.IntPtr DeviceContextHandle { get; } = System.IntPtr.Zero;
    }
}
