// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: clones one part of a layer onto another.
// Nothing is cloned: images are blank or absent and update areas empty.
using System.Drawing;

namespace MiplWrapper
{
    public class CloneAndStampControllerWrapper : System.IDisposable
    {
        public CloneAndStampControllerWrapper(MiplCloneAndStampController controller, uint idLayer)
        {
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

        public IMiplImage GetFullResult() => null;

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
