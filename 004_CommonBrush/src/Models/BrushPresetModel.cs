/*
 * Holds a brush preset as integers and converts it to native wrapper settings. Softness and
 * opacity go from 0–100 to 0–1. Size, a diameter, becomes a radius relative to the shorter side of
 * the processed image, divided by the zoom scale and multiplied by the monitor DPI scale. Feather
 * and density pass through unchanged.
 */
using System;
using System.Linq;
using System.Windows;
using Common.Core.Interfaces;
using Common.Native.Models;
using Sydalin.Core.Models.Mask;
using MiplWrapper;

namespace Common.Brush.Models
{
    public class BrushPresetModel
    {
        public int Size { get; set; }
        public int Softness { get; set; }
        public int Opacity { get; set; }
        public int Feather { get; set; }
        public int Density { get; set; }

        public BrushPresetModel()
        {
            InitBrushPresetModel();
        }
        /// <summary>
        /// Uses the shorter side of the current processed rect, so a 1000x800 image measures
        /// against 800.
        /// </summary>
        public BrushSettingWrapper ToMiplType(IRenderManager renderManager)
        {
            var rect = renderManager.GetImageCurrent().ProcessedRect;
            Size size = new Size(rect.Width, rect.Height);
            return ToMiplType(GetMinSide(size), renderManager.ImageState.ImageStateInfo.Scale);
        }

        internal MaskSettingWrapper MaskToMiplType()
        {
            var feather = Feather;
            var density = Density;
            return new MaskSettingWrapper
            {
                Feather = feather,
                Density = density
            };
        }

        private BrushSettingWrapper ToMiplType(double width, double scale)
        {
            var radius = ToImageSize(Size, width, scale);
            var softness = Normalize(Softness, 0, 100);
            var opacity = Normalize(Opacity, 0, 100);
            return new BrushSettingWrapper
            {
                Radius = radius,
                Softness = softness,
                Opacity = opacity
            };
        }

        private float Normalize(double value, double min, double max)
        {
            return (float)((value - min) / (max - min));
        }

        /// <summary>
        /// Size 76 at scale 1 on an 800 side gives radius 38, then 38/800 = 0.0475, then that times
        /// MonitorInfo.ScaleDpi. Softness 25 becomes 0.25.
        /// </summary>
        private float ToImageSize(double diameter, double imageZoomWidth, double scale = 1d)
        {
            var zoomSide = imageZoomWidth;
            var radius = diameter / 2;

            return (float)(Normalize(radius / scale, 0, zoomSide) * MonitorInfo.ScaleDpi);
        }

        private static double GetMinSide(Size size)
        {
            return Math.Min(size.Height, size.Width);
        }

        private void InitBrushPresetModel()
        {
            // Density starts at 100 and Feather at 0.
            Density = 100;
        }
    }
}
