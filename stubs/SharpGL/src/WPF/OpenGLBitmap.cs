// Stand-in for the SharpGL OpenGL library (plain: it draws nothing), written for this project: offscreen rendering into a WPF bitmap.
// Nothing is drawn: a render call runs the given callback with a GL that does nothing and hands
// back a blank bitmap of the set size.
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpGL.SceneGraph;

namespace SharpGL.WPF
{
    public class OpenGLBitmap
    {
        public delegate void RenderFuncDelegate(object sender, OpenGLEventArgs args);

        private readonly OpenGL _gl = new OpenGL();
        private int _width = 1;
        private int _height = 1;

        public OpenGLBitmap(System.IntPtr windowHandle, System.IntPtr renderContextHandle, System.IntPtr deviceContextHandle)
        {
        }

        public RenderContextType RenderContextType { get; set; }

        public void UpdateOpenGLSize(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public WriteableBitmap RenderImage(bool updateWritableImage)
        {
            return RenderImage(updateWritableImage, null);
        }

        public WriteableBitmap RenderImage(bool updateWritableImage, RenderFuncDelegate render)
        {
            render?.Invoke(this, new OpenGLEventArgs(_gl));
            return updateWritableImage ? new WriteableBitmap(_width, _height, 96, 96, PixelFormats.Pbgra32, null) : null;
        }
    }
}
