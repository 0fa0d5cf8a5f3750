/*
 * Holds a brush preset as a size together with softness and opacity on a 0 to 100 scale, and turns
 * it into normalized brush settings. The radius is scaled by the shorter side of the currently
 * processed image rect, the zoom scale and the monitor's DPI factor, so a preset gives the same
 * on-screen brush at any zoom.
 */
using System;
using Common.Core.Interfaces;
using Common.Native.Models;
using MiplWrapper;

namespace Common.DodgeBurn.Models
{
    public class DodgeBurnPresetModel
    {
        #region Properties

        public int Size { get; set; }

        public int Softness { get; set; }

        public int Opacity { get; set; }

        #endregion Properties

        public BrushSettingWrapper ToMiplType(IRenderManager renderManager)
        {
            var currentRect = renderManager.GetImageCurrent().ProcessedRect;
            var currentSize = new System.Windows.Size(currentRect.Width, currentRect.Height);
            // The shorter side of the processed rect is the reference length, so the brush does
            // not depend on image orientation.
            return ToMiplType(GetMinSide(currentSize), renderManager.ImageStorage.ImageState.ImageStateInfo.Scale);
        }

        private BrushSettingWrapper ToMiplType(double width, double scale)
        {
            var normSize = ToImageSize(Size, width, scale);
            // Softness and opacity map linearly, so 30 becomes 0.3.
            var normSoftness = Normalize(Softness, 0, 100);
            var normOpacity = Normalize(Opacity, 0, 100);

            return new BrushSettingWrapper { Radius = normSize, Softness = normSoftness, Opacity = normOpacity };
        }

        private float Normalize(double value, double min, double max)
        {
            return (float)((value - min) / (max - min));
        }

        private float ToImageSize(double diameter, double imageZoomWidth, double scale = 1)
        {
            var imageWidth = imageZoomWidth;
            var normRadius = diameter / 2;

            // For Size 50, scale 0.5 and a shorter side of 1000: the radius of 25, divided by 0.5,
            // gives 50, divided by 1000 gives 0.05, and this is then multiplied by ScaleDpi.
            return (float)(Normalize(normRadius / scale, 0, imageWidth) * MonitorInfo.ScaleDpi);
        }

        private static double GetMinSide(System.Windows.Size size)
        {
            return Math.Min(size.Height, size.Width);
        }
    }
}
