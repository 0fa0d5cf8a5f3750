// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: paints a layer's mask.
// No mask is painted: the calls keep the settings and do nothing else.
using System.Collections.Generic;
using System.Windows;

namespace MiplWrapper
{
    public class BrushControllerWrapper : System.IDisposable
    {
        private BrushSettingWrapper _brushSetting;

        public BrushControllerWrapper(MiplBrushController controller, uint idLayer)
        {
            IdLayer = idLayer;
        }

        public BrushControllerWrapper(MiplBrushController controller, BrushSettingWrapper settings, uint idLayer)
            : this(controller, idLayer)
        {
            _brushSetting = settings;
        }

        public uint IdLayer { get; }

        public BrushSettingWrapper GetBrushSetting() => _brushSetting;

        public void SetBrushSetting(BrushSettingWrapper setting) => _brushSetting = setting;

        public void SetMaskSetting(MaskSettingWrapper setting) { }
        public void ForceDensityFeatherApplying() { }
        public void SetBrushMode(BrushModeEnum brushMode) { }
        public void SetBrushImageOrientation(ImageOrientationEnum orientation) { }
        public void StartStroke() { }
        public void Stroke(List<Point> points) { }
        public void Stroke(Point point) { }
        public void FinishStroke() { }
        public void CancelStroke() { }
        public void ClearMask() { }
        public void FillMask() { }
        public void InvertMask() { }
        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview) { }
        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview) { }

        public void Dispose()
        {
        }
    }
}
