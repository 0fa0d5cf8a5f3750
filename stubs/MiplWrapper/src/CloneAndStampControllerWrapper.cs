// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: clones one part of a layer onto another.
// Nothing is cloned: the full result is a blank image of the layer's size, the other images are
// blank or absent and update areas empty.
using System.Drawing;

namespace MiplWrapper
{
    public class CloneAndStampControllerWrapper : System.IDisposable
    {
        private readonly MiplCloneAndStampController _controller;

        public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, uint idLayer)
        {
            _controller = controller;
        }

        public void SetBrushSetting(BrushSettingWrapper setting) { }
        public void SetBrushMode(BrushModeEnum brushMode) { }
        public void SetClonePoint(System.Windows.Point point) { }
        public void SetStampPoint(System.Windows.Point point) { }
        public void StartStroke() { }
        public void Stroke(System.Windows.Point point) { }
        public void FinishStroke() { }
        public void CancelStroke() { }
        public void Preview(System.Windows.Point point) { }
        public void CancelPreview() { }

        public IMiplImage GetFullResult() => new MiplImage(_controller.ResultFactory, _controller.LayerSize);

        public MiplGLImage GetFullGLResultLowRes() => null;

        public MiplGLImage GetGLPreview() => null;

        public MiplGLImage GetLastGLResult(Rectangle processingRoi, Size processingSize, Rectangle finalRect) =>
            new MiplGLImage((uint)processingSize.Width, (uint)processingSize.Height);

        public Rectangle GetWorkingImageUpdateRect() => Rectangle.Empty;

        public Rectangle GetPreviewUpdateRect() => Rectangle.Empty;

        public void Dispose()
        {
        }
    }
}
